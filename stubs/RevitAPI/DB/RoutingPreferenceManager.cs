// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RoutingPreferenceManager, an MEP curve type's rules, by group, for
// which segments and fittings to use.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class RoutingPreferenceManager
    {
        private readonly Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> rules =
            new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();

        public PreferredJunctionType PreferredJunctionType { get; set; } = PreferredJunctionType.Tee;

        private List<RoutingPreferenceRule> Group(RoutingPreferenceRuleGroupType groupType)
        {
            if (!rules.TryGetValue(groupType, out List<RoutingPreferenceRule> list)) rules[groupType] = list = new List<RoutingPreferenceRule>();
            return list;
        }

        public int GetNumberOfRules(RoutingPreferenceRuleGroupType groupType) => Group(groupType).Count;
        public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType)[index];
        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule) => Group(groupType).Add(rule);
        public void RemoveRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType).RemoveAt(index);

        /// <summary>The part of the first rule of the group that applies to the size.</summary>
        internal ElementId PartFor(RoutingPreferenceRuleGroupType groupType, double size) =>
            Group(groupType).FirstOrDefault(r => r.Applies(size))?.MEPPartId;
    }
}
