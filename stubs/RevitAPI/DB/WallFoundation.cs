// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallFoundation, a strip footing under a wall.
namespace Autodesk.Revit.DB
{
    public class WallFoundation : HostObject
    {
        public WallFoundation(Document document) : base(document) { }

        public ElementId WallId { get; internal set; } = ElementId.InvalidElementId;
    }
}
