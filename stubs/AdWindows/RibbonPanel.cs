// Stand-in for Autodesk AdWindows: Autodesk.Windows.RibbonPanel, a panel of a tab showing the items of its source.
using System.Linq;

namespace Autodesk.Windows
{
    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }

        public RibbonItem FindItem(string id) => Source?.Items.FirstOrDefault(i => i.Id == id);
    }
}
