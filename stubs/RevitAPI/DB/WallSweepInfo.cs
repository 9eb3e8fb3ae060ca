// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallSweepInfo, the settings of a wall sweep or reveal.
namespace Autodesk.Revit.DB
{
    public class WallSweepInfo
    {
        public WallSweepInfo(WallSweepType wallSweepType, bool isVertical)
        {
            WallSweepType = wallSweepType;
            IsVertical = isVertical;
        }

        public WallSweepType WallSweepType { get; set; }
        public bool IsVertical { get; set; }
    }
}
