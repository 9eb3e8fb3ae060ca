// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.RoomTag, a room's tag in a plan view.
namespace Autodesk.Revit.DB.Architecture
{
    public class RoomTag : Element
    {
        public RoomTag(Document document) : base(document) { }

        public Room Room { get; internal set; }
        public XYZ TagHeadPosition { get; set; }
    }
}
