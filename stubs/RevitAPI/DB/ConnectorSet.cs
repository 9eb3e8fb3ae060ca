// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Revit's ConnectorSet also has Contains, Erase, Clear and IsEmpty; this one doesn't.
    /// </summary>
    public class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> items = new List<Connector>();

        public int Size => items.Count;

        public bool Insert(Connector item)
        {
            if (items.Contains(item)) return false;
            items.Add(item);
            return true;
        }

        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
