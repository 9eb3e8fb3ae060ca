// Stand-in for DevExpress.Xpf.Bars: DevExpress.Xpf.Bars.ToolBarControl, a WPF tool bar holding bar items.
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    public class ToolBarControl : ToolBar
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowCustomizationMenu { get; set; } = true;
        public bool ShowDragWidget { get; set; } = true;
    }
}
