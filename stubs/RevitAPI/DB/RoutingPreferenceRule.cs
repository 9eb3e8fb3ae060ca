// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RoutingPreferenceRule, a part to use (a pipe segment or a fitting
// symbol) under its criteria.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class RoutingPreferenceRule
    {
        private readonly List<RoutingCriterionBase> criteria = new List<RoutingCriterionBase>();

        public RoutingPreferenceRule(ElementId MEPPartId, string description)
        {
            this.MEPPartId = MEPPartId;
            Description = description;
        }

        public ElementId MEPPartId { get; set; }
        public string Description { get; set; }
        public int NumberOfCriteria => criteria.Count;
        public void AddCriterion(RoutingCriterionBase criterion) => criteria.Add(criterion);
        public RoutingCriterionBase GetCriterion(int index) => criteria[index];

        internal bool Applies(double size) => criteria.OfType<PrimarySizeCriterion>().All(c => c.Fits(size));
    }
}
