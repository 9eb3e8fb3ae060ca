// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorType.
namespace Autodesk.Revit.DB
{
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2}
}
