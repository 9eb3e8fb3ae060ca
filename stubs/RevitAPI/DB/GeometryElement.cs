// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GeometryElement, the geometry of an element: a list of geometry objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }

        public GeometryElement GetTransformed(Transform inputTransform) =>
            new GeometryElement(objects.Select(o => o.TransformedBy(inputTransform)));

        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Around(Points()) ?? new BoundingBoxXYZ();

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override IEnumerable<XYZ> Points() => objects.SelectMany(o => o.Points());
        internal override GeometryObject TransformedBy(Transform transform) => GetTransformed(transform);
    }
}
