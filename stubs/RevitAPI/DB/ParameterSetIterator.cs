// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ParameterSetIterator, walking a ParameterSet.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ParameterSetIterator
    {
        private readonly IList<Parameter> items;
        private int index = -1;

        internal ParameterSetIterator(IList<Parameter> items) { this.items = items; }

        public bool MoveNext() => ++index < items.Count;
        public object Current => items[index];
    }
}
