// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementIntersectsElementFilter, passing elements whose solids share volume with the element's.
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
            return solids.Any(s => ElementIntersectsSolidFilter.Intersects(other, s)) != inverted;
        }
    }
}
