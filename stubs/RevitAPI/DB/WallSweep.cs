// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallSweep, a sweep or reveal along a wall.
namespace Autodesk.Revit.DB
{
    public class WallSweep : HostObject
    {
        private WallSweepInfo info = new WallSweepInfo(WallSweepType.Sweep, false);

        public WallSweep(Document document) : base(document) { }

        public WallSweepInfo GetWallSweepInfo() => new WallSweepInfo(info.WallSweepType, info.IsVertical);
        public void SetWallSweepInfo(WallSweepInfo wallSweepInfo) => info = wallSweepInfo;
    }
}
