// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorSetIterator.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Unlike Revit's iterator, this one has no Reset.
    /// </summary>
    public class ConnectorSetIterator
    {
        private readonly IList<Connector> items;
        private int index = -1;

        internal ConnectorSetIterator(IList<Connector> items) { this.items = items; }

        public bool MoveNext() => ++index < items.Count;
        public object Current => items[index];
    }
}
