/*
 * Holds a polygon as its own copies of the given vertices, along with a separate convex-hull
 * vertex list and a GeomRectangle hull; none of these is computed here. Count is a stored number:
 * the list constructor and both list setters set it from the vertex list, but edits made through
 * the list that Vectex returns leave it unchanged.
 */
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomPolygon : entity2
    {
        private GeomRectangle rectHull;

        private int count;

        private System.Collections.Generic.List<point2> vertices;

        private System.Collections.Generic.List<point2> convexHullVertices;

        public GeomPolygon()
        {
            rectHull = new GeomRectangle();
            vertices = new System.Collections.Generic.List<point2>();
            convexHullVertices = new System.Collections.Generic.List<point2>();
            count = 0;
            vertices = new System.Collections.Generic.List<point2>();
        }

        /// <summary>
        /// Each point is copied, so later changes to the caller's points do not reach the polygon.
        /// </summary>
        public GeomPolygon(System.Collections.Generic.List<point2> points)
        {
            rectHull = new GeomRectangle();
            vertices = new System.Collections.Generic.List<point2>();
            convexHullVertices = new System.Collections.Generic.List<point2>();

            count = points.Count;
            foreach (point2 point in points)
            {
                vertices.Add(new point2(point));
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        /// <summary>
        /// The setter stores the given rectangle object itself, without copying it.
        /// </summary>
        public GeomRectangle RectHull
        {
            get
            {
                return rectHull;
            }
            set
            {
                rectHull = value;
            }
        }

        /// <summary>
        /// The getter hands out the live list. The setter copies the given points into the existing
        /// list and resets Count to their number.
        /// </summary>
        public System.Collections.Generic.List<point2> Vectex
        {
            get
            {
                return vertices;
            }
            set
            {
                vertices.Clear();
                count = value.Count;
                foreach (point2 point in value)
                {
                    vertices.Add(new point2(point));
                }
            }
        }

        public System.Collections.Generic.List<point2> VectexConvexHull
        {
            get
            {
                return convexHullVertices;
            }
            set
            {
                convexHullVertices.Clear();
                // Count keeps reporting the vertex count, not the hull size.
                count = vertices.Count;
                foreach (point2 point in value)
                {
                    convexHullVertices.Add(new point2(point));
                }
            }
        }
    }
}
