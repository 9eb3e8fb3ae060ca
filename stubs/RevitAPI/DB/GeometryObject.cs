// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GeometryObject, the base of curves, faces, solids and geometry elements.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; internal set; } = ElementId.InvalidElementId;

        /// <summary>Points that bound the object (vertices, tessellations), for bounding boxes.</summary>
        internal virtual IEnumerable<XYZ> Points() => Enumerable.Empty<XYZ>();

        /// <summary>A copy moved by the transform.</summary>
        internal abstract GeometryObject TransformedBy(Transform transform);

        /// <summary>Gives the object (and its faces, edges) references to the element that owns it.</summary>
        internal virtual GeometryObject WithReferences(ElementId owner) => this;
    }
}
