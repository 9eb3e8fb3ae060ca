// Stand-in for Autodesk AdWindows: Autodesk.Windows.RibbonItem, an item of a ribbon panel holding what it is given.
using System.Windows.Media;

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public object ToolTip { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowText { get; set; }
        public RibbonItemSize Size { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }
}
