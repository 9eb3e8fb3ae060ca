// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SolidCurveIntersectionOptions.
namespace Autodesk.Revit.DB
{
    public class SolidCurveIntersectionOptions
    {
        public SolidCurveIntersectionMode ResultType { get; set; } = SolidCurveIntersectionMode.CurveSegmentsInside;
    }
}
