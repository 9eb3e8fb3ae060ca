// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BoundingBoxIntersectsFilter, passing elements whose bounding box meets the outline.
namespace Autodesk.Revit.DB
{
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        private readonly Outline outline;
        private readonly double tolerance;
        private readonly bool inverted;
        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, 0, false) { }
        public BoundingBoxIntersectsFilter(Outline outline, bool inverted) : this(outline, 0, inverted) { }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance) : this(outline, tolerance, false) { }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance, bool inverted)
        {
            this.outline = outline;
            this.tolerance = tolerance;
            this.inverted = inverted;
        }

        public override bool PassesFilter(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            bool meets = box != null && outline.Intersects(new Outline(box.Min, box.Max), tolerance);
            return meets != inverted;
        }
    }
}
