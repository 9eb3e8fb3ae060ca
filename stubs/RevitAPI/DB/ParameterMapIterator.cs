// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ParameterMapIterator, walking a ParameterMap.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ParameterMapIterator
    {
        private readonly IList<Parameter> items;
        private int index = -1;

        internal ParameterMapIterator(IList<Parameter> items) { this.items = items; }

        public bool MoveNext() => ++index < items.Count;
        public object Current => items[index];
    }
}
