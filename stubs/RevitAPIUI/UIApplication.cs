// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIApplication; holds the active document and the ribbon it is
// given. RibbonTabNames (the stand-in's own) lets a host list the tabs; panels and items list as in Revit.
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; set; }

        internal Ribbon Ribbon { get; } = new Ribbon();
        public IEnumerable<string> RibbonTabNames => Ribbon.TabNames;

        public void CreateRibbonTab(string tabName) => Ribbon.CreateTab(tabName);
        public RibbonPanel CreateRibbonPanel(string panelName) => Ribbon.CreatePanel(Ribbon.AddInsTab, panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Ribbon.CreatePanel(tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels() => Ribbon.GetPanels(Ribbon.AddInsTab);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => Ribbon.GetPanels(tabName);
    }
}
