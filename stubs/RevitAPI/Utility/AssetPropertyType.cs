// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.AssetPropertyType.
namespace Autodesk.Revit.Utility
{
    public enum AssetPropertyType { APT_String = 11, APT_Reference = 15, APT_Asset = 18 }
}
