// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.TextEdit, a WPF text box whose Validate
// event checks the text when the editor loses focus.
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class TextEdit : TextBox
    {
        public event ValidateEventHandler Validate;

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            EditValidation.Run(this, Validate, Text);
        }
    }
}
