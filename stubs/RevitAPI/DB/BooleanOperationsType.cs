// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BooleanOperationsType.
namespace Autodesk.Revit.DB
{
    public enum BooleanOperationsType { Union, Difference, Intersect }
}
