// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.MechanicalUtils, joining an air terminal to the duct it sits on.
using System.Linq;

namespace Autodesk.Revit.DB.Mechanical
{
    public static class MechanicalUtils
    {
        /// <summary>
        /// Connects the terminal's free connector to the duct's nearest free connector; false when either has none.
        /// </summary>
        public static bool ConnectAirTerminalOnDuct(Document document, ElementId airTerminalId, ElementId ductId)
        {
            Connector terminalConnector = (document.GetElement(airTerminalId) as FamilyInstance)?.MEPModel?.ConnectorManager
                .UnusedConnectors.Cast<Connector>().FirstOrDefault();
            Duct duct = document.GetElement(ductId) as Duct;
            if (terminalConnector == null || duct == null)
                return false;
            Connector ductConnector = duct.ConnectorManager.UnusedConnectors.Cast<Connector>()
                .OrderBy(c => c.Origin.DistanceTo(terminalConnector.Origin)).FirstOrDefault();
            if (ductConnector == null)
                return false;
            terminalConnector.ConnectTo(ductConnector);
            return true;
        }
    }
}
