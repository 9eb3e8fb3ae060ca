// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.StairsPathDirection.
namespace Autodesk.Revit.DB.Architecture
{
    public enum StairsPathDirection { AutomaticUpDown = 0, AlwaysUp = 1 }
}
