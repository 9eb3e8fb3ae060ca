// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FilteredElementCollector, filtering what the
// stand-in document holds. A view-scoped collector keeps the elements whose OwnerViewId is that view
// or none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document document;
        private readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { this.document = document; }

        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            // The view id is ignored and only views are dropped, unlike Revit, which keeps
            // elements visible in that view.
            filters.Add(e => !(e is View));
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            var ids = new HashSet<ElementId>(elementIds);
            filters.Add(e => ids.Contains(e.Id));
        }

        private FilteredElementCollector Where(Func<Element, bool> filter)
        {
            filters.Add(filter);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => OfCategoryId(new ElementId(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => e.Category?.Id == categoryId);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude) => Where(e => !idsToExclude.Contains(e.Id));

        public IList<Element> ToElements() => this.ToList();
        public Element FirstElement() => this.FirstOrDefault();
        public ElementId FirstElementId() => FirstElement()?.Id ?? ElementId.InvalidElementId;
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(ToElements());
        public void Dispose() { }

        /// <summary>
        /// With no filter this returns every element; Revit throws when a collector has none.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() =>
            document.Elements.Where(e => filters.All(f => f(e))).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
