// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyTypeSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Lacks Revit's Size and ForwardIterator members.
    /// </summary>
    public class FamilyTypeSet : IEnumerable
    {
        private readonly List<FamilyType> items;
        internal FamilyTypeSet(List<FamilyType> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
