// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ModelPathUtils.
namespace Autodesk.Revit.DB
{
    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path?.Path ?? "";
    }
}
