// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPModel, the MEP side of a family instance: its connectors.
namespace Autodesk.Revit.DB
{
    public class MEPModel
    {
        internal MEPModel() { ConnectorManager = new ConnectorManager(); }

        public ConnectorManager ConnectorManager { get; }
    }
}
