// Stand-in for DevExpress.Xpf.Docking: DevExpress.Xpf.Docking.LayoutGroup, a group of docked panels,
// laid out as a WPF stack panel.
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    public class LayoutGroup : StackPanel
    {
    }
}
