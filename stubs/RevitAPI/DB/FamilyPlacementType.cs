// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyPlacementType, how a family's instances are placed.
namespace Autodesk.Revit.DB
{
    public enum FamilyPlacementType
    {
        Invalid = 0, OneLevelBased = 1, OneLevelBasedHosted = 2, TwoLevelsBased = 3, ViewBased = 4, WorkPlaneBased = 5,
        CurveBased = 6, CurveBasedDetail = 7, CurveDrivenStructural = 8, Adaptive = 9,
    }
}
