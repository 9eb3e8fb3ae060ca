// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ComboBoxEdit, a WPF combo box whose text can
// be typed (unless IsTextEditable is off), raising SelectedIndexChanged and Validate; DisplayMember names the
// shown member of the items.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            IsEditable = true;
        }

        public event RoutedEventHandler SelectedIndexChanged;
        public event ValidateEventHandler Validate;

        public bool IsTextEditable
        {
            get => IsEditable;
            set => IsEditable = value;
        }

        public object SelectedItemValue => SelectedValue;

        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }

        public void ShowPopup() => IsDropDownOpen = true;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (!IsKeyboardFocusWithin)
                EditValidation.Run(this, Validate, IsEditable ? Text : SelectedItem);
        }
    }
}
