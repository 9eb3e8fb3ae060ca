// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FindReferenceTarget, what a ReferenceIntersector reports.
namespace Autodesk.Revit.DB
{
    public enum FindReferenceTarget { Element = 0, Mesh = 1, Edge = 2, Curve = 3, Face = 4, All = 5 }
}
