// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.CheckEdit, a WPF check box.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class CheckEdit : CheckBox
    {
    }
}
