// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LogicalAndFilter, passing what passes all of its filters.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;
        public LogicalAndFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { filters = new List<ElementFilter> { filter1, filter2 }; }
        public override bool PassesFilter(Element element) => filters.All(f => f.PassesFilter(element));
    }
}
