// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.IDuplicateTypeNamesHandler, asked what to do when copied types clash by name.
namespace Autodesk.Revit.DB
{
    public interface IDuplicateTypeNamesHandler
    {
        DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
    }
}
