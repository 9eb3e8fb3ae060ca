// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.RoomFilter, passing rooms.
namespace Autodesk.Revit.DB.Architecture
{
    public class RoomFilter : ElementFilter
    {
        public override bool PassesFilter(Element element) => element is Room;
    }
}
