// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ButtonEdit, a text editor carrying buttons.
using System.Collections.ObjectModel;

namespace DevExpress.Xpf.Editors
{
    public class ButtonEdit : TextEdit
    {
        public ObservableCollection<ButtonInfo> Buttons { get; } = new ObservableCollection<ButtonInfo>();
        public bool AllowDefaultButton { get; set; } = true;
        public bool ShowText { get; set; } = true;
        public bool ShowBorder { get; set; } = true;

        /// <summary>
        /// This stub keeps no separate setting and flips TextBox.IsReadOnly instead; in DevExpress
        /// the two are separate settings.
        /// </summary>
        public bool IsTextEditable
        {
            get => !IsReadOnly;
            set => IsReadOnly = !value;
        }
    }
}
