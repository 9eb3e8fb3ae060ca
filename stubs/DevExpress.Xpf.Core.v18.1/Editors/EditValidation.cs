// Stand-in for DevExpress.Xpf.Editors: the validation the editors run when they lose focus. Raises the
// editor's Validate event with the entered value and shows the handler's error content as the tooltip.
using System.Windows;

namespace DevExpress.Xpf.Editors
{
    internal static class EditValidation
    {
        public static bool Run(FrameworkElement editor, ValidateEventHandler handler, object value)
        {
            var args = new ValidationEventArgs(value);
            handler?.Invoke(editor, args);
            editor.ToolTip = args.IsValid ? null : args.ErrorContent;
            return args.IsValid;
        }
    }
}
