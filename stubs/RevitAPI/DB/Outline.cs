// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Outline, an axis-aligned box in model coordinates.
namespace Autodesk.Revit.DB
{
    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public Outline(Outline outline) : this(outline.MinimumPoint, outline.MaximumPoint) { }

        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }

        public bool Contains(XYZ point, double tolerance) =>
            point.X >= MinimumPoint.X - tolerance && point.X <= MaximumPoint.X + tolerance
            && point.Y >= MinimumPoint.Y - tolerance && point.Y <= MaximumPoint.Y + tolerance
            && point.Z >= MinimumPoint.Z - tolerance && point.Z <= MaximumPoint.Z + tolerance;

        public bool ContainsOtherOutline(Outline outline, double tolerance) =>
            Contains(outline.MinimumPoint, tolerance) && Contains(outline.MaximumPoint, tolerance);

        public bool Intersects(Outline outline, double tolerance) =>
            outline.MinimumPoint.X <= MaximumPoint.X + tolerance && outline.MaximumPoint.X >= MinimumPoint.X - tolerance
            && outline.MinimumPoint.Y <= MaximumPoint.Y + tolerance && outline.MaximumPoint.Y >= MinimumPoint.Y - tolerance
            && outline.MinimumPoint.Z <= MaximumPoint.Z + tolerance && outline.MaximumPoint.Z >= MinimumPoint.Z - tolerance;
    }
}
