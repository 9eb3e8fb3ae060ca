// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.IntersectionResult, a point found by a projection or an intersection.
namespace Autodesk.Revit.DB
{
    public class IntersectionResult
    {
        public XYZ XYZPoint { get; internal set; }
        /// <summary>For curve-curve intersections: U on the first curve, V on the second; for faces: the face's UV.</summary>
        public UV UVPoint { get; internal set; }
        public double Parameter { get; internal set; }
        public double Distance { get; internal set; }
    }
}
