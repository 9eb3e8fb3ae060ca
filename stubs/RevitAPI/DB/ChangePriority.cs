// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ChangePriority, when an updater runs among others.
namespace Autodesk.Revit.DB
{
    public enum ChangePriority
    {
        GridsLevelsReferencePlanes = 0, Annotations = 1, Views = 2, FloorsRoofsStructuralWalls = 3, Structure = 4,
        InteriorWalls = 5, DoorsOpeningsWindows = 6, FreeStandingComponents = 7, MEPAccessoriesFittingsSegmentsWires = 8,
        MEPFixtures = 9, MEPSystems = 10, MEPCalculations = 11, RoomsSpacesZones = 12, Rebar = 13,
    }
}
