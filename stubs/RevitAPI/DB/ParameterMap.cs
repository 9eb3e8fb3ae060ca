// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ParameterMap, an element's parameters by name.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ParameterMap : IEnumerable
    {
        private readonly List<KeyValuePair<string, Parameter>> items = new List<KeyValuePair<string, Parameter>>();

        public void Insert(string key, Parameter item) => items.Add(new KeyValuePair<string, Parameter>(key, item));
        public ParameterMapIterator ForwardIterator() => new ParameterMapIterator(items.Select(p => p.Value).ToList());
        public IEnumerator GetEnumerator() => items.Select(p => p.Value).GetEnumerator();
    }
}
