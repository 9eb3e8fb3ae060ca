// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorProfileType, the shape of a connector.
namespace Autodesk.Revit.DB
{
    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }
}
