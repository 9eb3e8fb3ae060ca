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
        public double Distance { get; set; }
        public DistanceMeasuredFrom DistanceMeasuredFrom { get; set; } = DistanceMeasuredFrom.Base;
        public double WallOffset { get; set; }
        public WallSide WallSide { get; set; } = WallSide.Exterior;

        internal WallSweepInfo Copy() => (WallSweepInfo)MemberwiseClone();
    }
}
