// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallSide.
namespace Autodesk.Revit.DB
{
    public enum WallSide { Exterior = 0, Interior = 1 }
}
