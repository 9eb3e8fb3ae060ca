// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ImportPlacement.
namespace Autodesk.Revit.DB
{
    public enum ImportPlacement { Origin = 0, Centered = 1, Shared = 2}
}
