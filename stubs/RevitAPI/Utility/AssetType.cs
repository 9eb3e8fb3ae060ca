// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.AssetType.
namespace Autodesk.Revit.Utility
{
    public enum AssetType { Appearance = 4, Structural = 5}
}
