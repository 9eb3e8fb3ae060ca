// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PreferredJunctionType.
namespace Autodesk.Revit.DB
{
    public enum PreferredJunctionType { Tee = 0, Tap = 1 }
}
