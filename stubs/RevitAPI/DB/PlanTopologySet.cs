// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PlanTopologySet, one plan topology per level.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class PlanTopologySet : IEnumerable
    {
        private readonly List<PlanTopology> items;
        internal PlanTopologySet(List<PlanTopology> items) { this.items = items; }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
