// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LinkedFileStatus, whether a linked file could be loaded.
namespace Autodesk.Revit.DB
{
    public enum LinkedFileStatus
    {
        Invalid,
        Loaded,
        Unloaded,
        NotFound,
        NotLoaded,
        InClosedWorkset,
        LocallyUnloaded
    }
}
