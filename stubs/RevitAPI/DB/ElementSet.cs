// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementSet : IEnumerable
    {
        private readonly List<Element> items = new List<Element>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Element item)
        {
            if (items.Contains(item)) return false;
            items.Add(item);
            return true;
        }
        public bool Contains(Element item) => items.Contains(item);
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
