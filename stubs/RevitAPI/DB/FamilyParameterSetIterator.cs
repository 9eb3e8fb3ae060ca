// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyParameterSetIterator.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Has no Reset, which Revit's iterator offers.
    /// </summary>
    public class FamilyParameterSetIterator
    {
        private readonly IList<FamilyParameter> items;
        private int index = -1;

        internal FamilyParameterSetIterator(IList<FamilyParameter> items) { this.items = items; }

        public bool MoveNext() => ++index < items.Count;
        public object Current => items[index];
    }
}
