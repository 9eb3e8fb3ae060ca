// Stand-in for Autodesk RevitAPIUI: the ribbon of the stand-in application: its tabs, in order, each with its panels.
// A tab created here is also a tab of the host's ribbon (AdWindows), named and identified by its name.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    internal class Ribbon
    {
        internal const string AddInsTab = "Add-Ins";

        private readonly List<KeyValuePair<string, List<RibbonPanel>>> tabs = new List<KeyValuePair<string, List<RibbonPanel>>>
        {
            new KeyValuePair<string, List<RibbonPanel>>(AddInsTab, new List<RibbonPanel>()),
        };

        internal IEnumerable<string> TabNames => tabs.Select(t => t.Key);

        private List<RibbonPanel> Tab(string tabName) =>
            tabs.FirstOrDefault(t => t.Key == tabName).Value
            ?? throw new Autodesk.Revit.Exceptions.ArgumentException($"There is no tab named \"{tabName}\".");

        internal void CreateTab(string tabName)
        {
            if (tabs.Any(t => t.Key == tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException($"A tab named \"{tabName}\" exists.");
            tabs.Add(new KeyValuePair<string, List<RibbonPanel>>(tabName, new List<RibbonPanel>()));
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.PlugInTab { Id = tabName, AutomationName = tabName });
        }

        internal RibbonPanel CreatePanel(string tabName, string panelName)
        {
            List<RibbonPanel> panels = Tab(tabName);
            if (panels.Any(p => p.Name == panelName))
                throw new Autodesk.Revit.Exceptions.ArgumentException($"The tab \"{tabName}\" has a panel named \"{panelName}\".");
            var panel = new RibbonPanel(panelName);
            panels.Add(panel);
            return panel;
        }

        internal List<RibbonPanel> GetPanels(string tabName) => Tab(tabName).ToList();
    }
}
