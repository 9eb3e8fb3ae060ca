// Stand-in for Autodesk AdWindows: Autodesk.Windows.RibbonTab, a ribbon tab holding its panels.
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Windows
{
    public class RibbonTab
    {
        public string Id { get; set; }
        public string AutomationName { get; set; }
        public bool IsVisible { get; set; } = true;
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();

        public RibbonPanel FindPanel(string id) => Panels.FirstOrDefault(p => p.Source?.Id == id);
    }
}
