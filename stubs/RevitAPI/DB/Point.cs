// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Point, a point in an element's geometry.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Point : GeometryObject
    {
        private Point(XYZ coord) { Coord = coord; }

        public XYZ Coord { get; }

        internal override IEnumerable<XYZ> Points() => new[] { Coord };
        internal override GeometryObject TransformedBy(Transform transform) => new Point(transform.OfPoint(Coord));
    }
}
