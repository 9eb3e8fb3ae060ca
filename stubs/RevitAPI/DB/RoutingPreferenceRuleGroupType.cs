// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RoutingPreferenceRuleGroupType, a group of routing preference rules.
namespace Autodesk.Revit.DB
{
    public enum RoutingPreferenceRuleGroupType { Undefined = -1, Segments = 0, Elbows = 1, Junctions = 2, Crosses = 3, Transitions = 4, Unions = 5}
}
