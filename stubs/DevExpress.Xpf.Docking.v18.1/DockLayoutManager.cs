// Stand-in for DevExpress.Xpf.Docking: DevExpress.Xpf.Docking.DockLayoutManager, showing its root layout group.
using System.Windows.Markup;
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    [ContentProperty(nameof(LayoutRoot))]
    public class DockLayoutManager : ContentControl
    {
        public LayoutGroup LayoutRoot
        {
            get => Content as LayoutGroup;
            set => Content = value;
        }
    }
}
