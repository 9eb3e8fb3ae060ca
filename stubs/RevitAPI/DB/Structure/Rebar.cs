// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.Rebar, reinforcement in a host.
namespace Autodesk.Revit.DB.Structure
{
    public class Rebar : Element
    {
        private ElementId hostId = ElementId.InvalidElementId;

        public Rebar(Document document) : base(document) { }

        public ElementId GetHostId() => hostId;
    }
}
