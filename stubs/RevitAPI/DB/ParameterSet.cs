// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ParameterSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> items = new List<Parameter>();
        public bool Insert(Parameter item) { items.Add(item); return true; }
        public void Clear() => items.Clear();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(items);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
