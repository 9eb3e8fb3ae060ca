// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallSweepType.
namespace Autodesk.Revit.DB
{
    public enum WallSweepType { Sweep = 0, Reveal = 1 }
}
