// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementIntersectsSolidFilter, passing elements whose solids share volume with the solid.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementIntersectsSolidFilter : ElementFilter
    {
        private readonly Solid solid;
        private readonly bool inverted;
        public ElementIntersectsSolidFilter(Solid solid) : this(solid, false) { }
        public ElementIntersectsSolidFilter(Solid solid, bool inverted)
        {
            this.solid = solid;
            this.inverted = inverted;
        }

        public override bool PassesFilter(Element element) => Intersects(element, solid) != inverted;

        internal static bool Intersects(Element element, Solid solid)
        {
            if (solid == null || solid.Volume <= 0) return false;
            BoundingBoxXYZ box = solid.GetBoundingBox();
            return (element.get_Geometry(new Options()) ?? Enumerable.Empty<GeometryObject>())
                .SelectMany(o => o is GeometryInstance gi ? gi.GetInstanceGeometry() : (System.Collections.Generic.IEnumerable<GeometryObject>)new[] { o })
                .OfType<Solid>().Where(s => s.Volume > 0 && Overlap(s.GetBoundingBox(), box))
                .Any(s => SolidBoolean.Execute(s, solid, BooleanOperationsType.Intersect).Volume > 1e-9);
        }

        private static bool Overlap(BoundingBoxXYZ a, BoundingBoxXYZ b) =>
            new Outline(a.Min, a.Max).Intersects(new Outline(b.Min, b.Max), 1e-9);
    }
}
