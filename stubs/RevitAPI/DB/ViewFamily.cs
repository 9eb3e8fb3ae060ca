// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ViewFamily, the kind of views a ViewFamilyType makes.
namespace Autodesk.Revit.DB
{
    public enum ViewFamily
    {
        Invalid = 0, ThreeDimensional, Walkthrough, ImageView, Schedule, CostReport, LoadsReport, PressureLossReport,
        PanelSchedule, GraphicalColumnSchedule, StructuralPlanAreas, Legend, FloorPlan, CeilingPlan, AreaPlan,
        StructuralPlan, Section, Detail, Elevation, Drafting, Sheet,
    }
}
