// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ListBoxEdit, a WPF list box.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ListBoxEdit : ListBox
    {
    }
}
