// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RoutingCriterionBase, a condition a routing rule applies under.
namespace Autodesk.Revit.DB
{
    public abstract class RoutingCriterionBase
    {
    }
}
