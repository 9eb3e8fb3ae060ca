// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DuplicateTypeAction.
namespace Autodesk.Revit.DB
{
    public enum DuplicateTypeAction { UseDestinationTypes = 0, Abort = 1 }
}
