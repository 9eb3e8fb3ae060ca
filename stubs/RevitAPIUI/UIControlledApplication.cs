// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIControlledApplication, what an add-in gets at startup. Like
// Revit's, it hands the full UIApplication out only through a non-public getter; its ribbon is the UIApplication's.
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIControlledApplication
    {
        /// <param name="activeAddInId">The add-in being started, as the host read it from its manifest.</param>
        public UIControlledApplication(UIApplication application, AddInId activeAddInId = null)
        {
            UIApplication = application;
            ControlledApplication = new ControlledApplication(application.Application);
            ActiveAddInId = activeAddInId;
        }

        private UIApplication UIApplication { get; }
        public ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId { get; }

        public void CreateRibbonTab(string tabName) => UIApplication.CreateRibbonTab(tabName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => UIApplication.CreateRibbonPanel(tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => UIApplication.GetRibbonPanels(tabName);
    }
}
