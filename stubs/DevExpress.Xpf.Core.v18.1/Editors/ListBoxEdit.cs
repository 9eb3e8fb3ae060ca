// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ListBoxEdit, a WPF list box whose EditValue holds
// the value bound to it (the selected items, as a list, when several may be selected).
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ListBoxEdit : ListBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(ListBoxEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }
    }
}
