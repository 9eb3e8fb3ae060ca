// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LogicalOrFilter, passing what passes any of its filters.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) { filters = new List<ElementFilter> { filter1, filter2 }; }
        public override bool PassesFilter(Element element) => filters.Any(f => f.PassesFilter(element));
    }
}
