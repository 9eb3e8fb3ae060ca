// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.StorageType.
namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }
}
