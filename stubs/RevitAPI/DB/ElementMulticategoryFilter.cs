// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementMulticategoryFilter, passing the elements of any of the categories.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<ElementId> categories;
        private readonly bool inverted;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
        {
            this.categories = new HashSet<ElementId>(categories.Select(c => new ElementId(c)));
            this.inverted = inverted;
        }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) : this(categoryIds, false) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted)
        {
            categories = new HashSet<ElementId>(categoryIds);
            this.inverted = inverted;
        }
        public override bool PassesFilter(Element element) => (element.Category != null && categories.Contains(element.Category.Id)) != inverted;
    }
}
