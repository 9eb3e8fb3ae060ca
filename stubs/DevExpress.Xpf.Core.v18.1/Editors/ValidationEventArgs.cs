// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ValidationEventArgs, the value an editor is
// validating and the handler's verdict. Derives from no WPF type, so view models that read it load under Mono.
using System;

namespace DevExpress.Xpf.Editors
{
    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; set; }
    }
}
