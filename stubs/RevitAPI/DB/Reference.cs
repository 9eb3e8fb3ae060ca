// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Reference, a reference to an element or to a face, edge or curve of its geometry.
namespace Autodesk.Revit.DB
{
    public class Reference
    {
        public Reference(Element element)
        {
            ElementId = element.Id;
        }

        /// <summary>The stand-in's own: the reference a pick on the element at the point gives.</summary>
        public Reference(Element element, XYZ globalPoint) : this(element)
        {
            GlobalPoint = globalPoint;
        }

        internal Reference(ElementId elementId, GeometryObject geometryObject)
        {
            ElementId = elementId;
            GeometryObject = geometryObject;
        }

        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>The point picked on the element, when the reference comes from a pick.</summary>
        public XYZ GlobalPoint { get; internal set; }
        internal GeometryObject GeometryObject { get; }

        /// <summary>This reference (into a linked document) seen from the link instance in the host document.</summary>
        public Reference CreateLinkReference(RevitLinkInstance linkInstance) =>
            new Reference(linkInstance.Id, GeometryObject) { LinkedElementId = ElementId, GlobalPoint = GlobalPoint };

        public ElementReferenceType ElementReferenceType =>
            GeometryObject is Face ? ElementReferenceType.REFERENCE_TYPE_SURFACE
            : GeometryObject is Curve || GeometryObject is Edge ? ElementReferenceType.REFERENCE_TYPE_LINEAR
            : GeometryObject is Mesh ? ElementReferenceType.REFERENCE_TYPE_MESH : ElementReferenceType.REFERENCE_TYPE_NONE;
    }
}
