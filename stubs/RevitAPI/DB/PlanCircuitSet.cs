// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PlanCircuitSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class PlanCircuitSet : IEnumerable
    {
        private readonly List<PlanCircuit> items;
        internal PlanCircuitSet(List<PlanCircuit> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
