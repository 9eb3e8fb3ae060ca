using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Overlay;
using NetTopologySuite.Operation.OverlayNG;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// Clips polygons the way the GPC library does, handing the work to NetTopologySuite's overlay.
    /// As in GPC, the input contours are filled by the even-odd rule; in the result every outer
    /// ring is a contour and every inner ring a hole.
    /// </summary>
    public static class GpcWrapper
    {
        private static readonly GeometryFactory Factory = new GeometryFactory();

        /// <summary>
        /// The folder the native GPC library was loaded from; the overlay needs none.
        /// </summary>
        public static string GpcPath { get; set; }

        public static Polygon Clip(GpcOperation operation, Polygon subject, Polygon clip)
        {
            var result = OverlayNGRobust.Overlay(ToGeometry(subject), ToGeometry(clip), ToOpCode(operation));
            var polygon = new Polygon();
            for (var i = 0; i < result.NumGeometries; i++)
            {
                if (result.GetGeometryN(i) is NetTopologySuite.Geometries.Polygon part && !part.IsEmpty)
                {
                    polygon.AddContour(ToVertexList(part.ExteriorRing), false);
                    foreach (var hole in part.InteriorRings)
                    {
                        polygon.AddContour(ToVertexList(hole), true);
                    }
                }
            }

            return polygon;
        }

        private static SpatialFunction ToOpCode(GpcOperation operation)
        {
            switch (operation)
            {
                case GpcOperation.Difference:
                    return SpatialFunction.Difference;
                case GpcOperation.Intersection:
                    return SpatialFunction.Intersection;
                case GpcOperation.XOr:
                    return SpatialFunction.SymDifference;
                default:
                    return SpatialFunction.Union;
            }
        }

        private static NetTopologySuite.Geometries.Geometry ToGeometry(Polygon polygon)
        {
            NetTopologySuite.Geometries.Geometry area = Factory.CreatePolygon();
            for (var i = 0; i < polygon.NofContours; i++)
            {
                var vertices = polygon.Contour[i].Vertex.Take(polygon.Contour[i].NofVertices)
                    .Select(v => new Coordinate(v.X, v.Y)).ToList();
                if (vertices.Count < 3)
                {
                    continue;
                }

                vertices.Add(vertices[0]);
                var ring = GeometryFixer.Fix(Factory.CreatePolygon(vertices.ToArray()));
                area = OverlayNGRobust.Overlay(area, ring, SpatialFunction.SymDifference);
            }

            return area;
        }

        private static VertexList ToVertexList(LineString ring)
        {
            // A ring repeats its first point at the end; a contour closes itself.
            var vertices = new List<Vertex>();
            for (var i = 0; i < ring.NumPoints - 1; i++)
            {
                vertices.Add(new Vertex(ring.GetCoordinateN(i).X, ring.GetCoordinateN(i).Y));
            }

            return new VertexList { NofVertices = vertices.Count, Vertex = vertices.ToArray() };
        }
    }
}
