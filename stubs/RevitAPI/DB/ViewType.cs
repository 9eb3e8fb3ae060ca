// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ViewType.
namespace Autodesk.Revit.DB
{
    /// <summary>
    /// This stub lacks Revit's DrawingSheet and DraftingView members.
    /// </summary>
    public enum ViewType
    {
        Undefined = 0, FloorPlan = 1, EngineeringPlan = 115, AreaPlan = 116, CeilingPlan = 2, Elevation = 3, Section = 117,
        Detail = 118, ThreeD = 4, Schedule = 5, Legend = 11, Report = 8,
        ProjectBrowser = 7, CostReport = 119, LoadsReport = 120, PanelSchedule = 123, Walkthrough = 124, Internal = 214,
    }
}
