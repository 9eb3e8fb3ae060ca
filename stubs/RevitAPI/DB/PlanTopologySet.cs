// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PlanTopologySet, one plan topology per level.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class PlanTopologySet : IEnumerable
    {
        private readonly List<PlanTopology> items;
        internal PlanTopologySet(List<PlanTopology> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
