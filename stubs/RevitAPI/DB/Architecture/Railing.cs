// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Railing, a railing, free or hosted by stairs or a floor.
namespace Autodesk.Revit.DB.Architecture
{
    public class Railing : Element
    {
        public Railing(Document document) : base(document) { }

        public ElementId HostId { get; set; } = ElementId.InvalidElementId;
        public bool HasHost => HostId != ElementId.InvalidElementId;
    }
}
