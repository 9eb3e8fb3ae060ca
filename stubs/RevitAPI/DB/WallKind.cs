// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallKind.
namespace Autodesk.Revit.DB
{
    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }
}
