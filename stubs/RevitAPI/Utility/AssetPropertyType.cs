// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.AssetPropertyType.
namespace Autodesk.Revit.Utility
{
    public enum AssetPropertyType { APT_Unknown = 0, APT_Integer = 3, APT_Double = 5, APT_String = 11, APT_Reference = 15, APT_Properties = 17, APT_Asset = 18 }
}
