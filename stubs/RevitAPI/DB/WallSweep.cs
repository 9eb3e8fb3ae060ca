// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallSweep, a sweep or reveal along a wall at a height and side.
namespace Autodesk.Revit.DB
{
    public class WallSweep : HostObject
    {
        private WallSweepInfo info = new WallSweepInfo(WallSweepType.Sweep, false);

        public WallSweep(Document document) : base(document) { }

        public WallSweepInfo GetWallSweepInfo() => info.Copy();

        public static WallSweep Create(Wall wall, ElementId wallSweepType, WallSweepInfo wallSweepInfo)
        {
            Document document = wall.Document;
            // A null info throws NullReferenceException here, not the ArgumentNullException Revit
            // throws.
            var sweep = new WallSweep(document) { TypeId = wallSweepType, LevelId = wall.LevelId, info = wallSweepInfo.Copy() };
            sweep.Category = Category.GetCategory(document, wallSweepInfo.WallSweepType == WallSweepType.Sweep ? BuiltInCategory.OST_Cornices : BuiltInCategory.OST_Reveals);
            sweep.HostWallId = wall.Id;
            return document.AddElement(sweep);
        }

        internal ElementId HostWallId { get; private set; } = ElementId.InvalidElementId;
    }
}
