// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyParameterSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Lacks the Size and IsEmpty of Revit's set.
    /// </summary>
    public class FamilyParameterSet : IEnumerable
    {
        private readonly List<FamilyParameter> items;
        internal FamilyParameterSet(List<FamilyParameter> items) { this.items = items; }
        public FamilyParameterSetIterator ForwardIterator() => new FamilyParameterSetIterator(items);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
