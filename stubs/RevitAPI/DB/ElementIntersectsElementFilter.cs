// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementIntersectsElementFilter, passing elements whose solids share
// volume with the element's (computed by the stand-in's solid booleans).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementIntersectsElementFilter : ElementFilter
    {
        private readonly Element element;
        private readonly bool inverted;
        public ElementIntersectsElementFilter(Element element) : this(element, false) { }
        public ElementIntersectsElementFilter(Element element, bool inverted)
        {
            this.element = element;
            this.inverted = inverted;
        }

        public override bool PassesFilter(Element other)
        {
            if (other.Id == element.Id) return inverted;
            IEnumerable<Solid> solids = (element.get_Geometry(new Options()) ?? Enumerable.Empty<GeometryObject>())
                .SelectMany(o => o is GeometryInstance gi ? gi.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { o }).OfType<Solid>();
            return solids.Any(s => Intersects(other, s)) != inverted;
        }

        private static bool Intersects(Element element, Solid solid)
        {
            if (solid == null || solid.Volume <= 0) return false;
            BoundingBoxXYZ box = solid.GetBoundingBox();
            return (element.get_Geometry(new Options()) ?? Enumerable.Empty<GeometryObject>())
                .SelectMany(o => o is GeometryInstance gi ? gi.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { o })
                .OfType<Solid>().Where(s => s.Volume > 0 && Overlap(s.GetBoundingBox(), box))
                .Any(s => SolidBoolean.Execute(s, solid, BooleanOperationsType.Intersect).Volume > 1e-9);
        }

        private static bool Overlap(BoundingBoxXYZ a, BoundingBoxXYZ b) =>
            new Outline(a.Min, a.Max).Intersects(new Outline(b.Min, b.Max), 1e-9);
    }
}
