// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LinkElementId, an element of the document or of a linked one.
namespace Autodesk.Revit.DB
{
    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }

        public ElementId HostElementId { get; } = ElementId.InvalidElementId;
    }
}
