// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FilteredElementIterator, walking a collector's elements.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FilteredElementIterator
    {
        private readonly IList<Element> items;
        private int index = -1;

        internal FilteredElementIterator(IList<Element> items) { this.items = items; }

        public bool MoveNext() => ++index < items.Count;
        public void Reset() => index = -1;
        public Element Current => items[index];
    }
}
