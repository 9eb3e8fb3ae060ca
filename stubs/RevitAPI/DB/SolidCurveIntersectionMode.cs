// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SolidCurveIntersectionMode, which pieces of a curve an intersection keeps.
namespace Autodesk.Revit.DB
{
    public enum SolidCurveIntersectionMode { CurveSegmentsInside, CurveSegmentsOutside }
}
