/*
 * Describes a rectangle that may be rotated: a start corner, two direction vectors and the side
 * lengths along them, with length going with toRight and width with toBottom. ConstructPolygon
 * walks from the corner along toRight and toBottom to produce the four vertices, and only the
 * four-point constructor stores that result. Because the directions are multiplied by the lengths
 * there, they are expected to be unit vectors, and only the four-point constructor normalizes
 * them.
 */
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomRectangle : entity2
    {
        private double width;

        private double length;

        private System.Collections.Generic.List<point2> vertices;

        private System.Collections.Generic.List<int> rulerList;

        private point2 leftTopPoint;

        private vector2 toRight;

        private vector2 toBottom;

        public GeomRectangle()
        {
            rulerList = new System.Collections.Generic.List<int>();
            leftTopPoint = new point2();

            toRight = new vector2();
            toBottom = new vector2();
            vertices = new System.Collections.Generic.List<point2>();
        }

        /// <summary>
        /// The height argument is stored as length, which pairs with toRight, and width pairs with
        /// toBottom. The vectors are kept as given and the vertex list starts empty.
        /// </summary>
        public GeomRectangle(point2 leftTopPoint, vector2 toRight, vector2 toBottom, double width, double height)
        {
            rulerList = new System.Collections.Generic.List<int>();
            this.leftTopPoint = leftTopPoint;
            this.toRight = toRight;
            this.toBottom = toBottom;
            this.width = width;
            length = height;
            vertices = new System.Collections.Generic.List<point2>();
        }

        /// <summary>
        /// Uses points[0] as the corner and its edges to points[1] and points[3]; points[2] is
        /// never read. The longer edge becomes toRight. For (0,0),(4,0),(4,2),(0,2) this gives
        /// length 4 along (1,0) and width 2 along (0,1), and the vertices come back as the same
        /// four points. With any other count, only rulerList is set.
        /// </summary>
        public GeomRectangle(System.Collections.Generic.List<point2> points)
        {
            rulerList = new System.Collections.Generic.List<int>();

            if (points.Count == 4)
            {
                vector2 vectors = new point2(points[1].X - points[0].X, points[1].Y - points[0].Y);
                vector2 vectors1 = new point2(points[3].X - points[0].X, points[3].Y - points[0].Y);
                if (vectors.length > vectors1.length)
                {
                    toRight = vectors;
                    toBottom = vectors1;
                }
                else
                {
                    toRight = vectors1;
                    toBottom = vectors;
                }

                leftTopPoint = new point2(points[0]);
                length = toRight.length;
                width = toBottom.length;
                toRight.Normalize();
                toBottom.Normalize();
                vertices = ConstructPolygon();
            }
        }

        /// <summary>
        /// Shares the other rectangle's corner point object instead of copying it, and leaves the
        /// vertex list unset.
        /// </summary>
        public GeomRectangle(GeomRectangle other)
        {
            rulerList = new System.Collections.Generic.List<int>();
            leftTopPoint = other.LeftTopPoint;
            toRight = other.ToRight;
            toBottom = other.ToBottom;
            width = other.Width;
            length = other.Length;
        }

        public point2 LeftTopPoint
        {
            get
            {
                return leftTopPoint;
            }
            set
            {
                leftTopPoint = value;
            }
        }

        public double Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        public System.Collections.Generic.List<int> RulerList
        {
            get
            {
                return rulerList;
            }
            set
            {
                rulerList = value;
            }
        }

        public vector2 ToBottom
        {
            get
            {
                return toBottom;
            }
            set
            {
                toBottom = value;
            }
        }

        public vector2 ToRight
        {
            get
            {
                return toRight;
            }
            set
            {
                toRight = value;
            }
        }

        public System.Collections.Generic.List<point2> Vector
        {
            get
            {
                return vertices;
            }
            set
            {
                vertices = value;
            }
        }

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Returns a new list in the order: corner, corner plus length along toRight, that point
        /// plus width along toBottom, then corner plus width along toBottom. It does not replace
        /// the stored vertices.
        /// </summary>
        public System.Collections.Generic.List<point2> ConstructPolygon()
        {
            var pts = new System.Collections.Generic.List<point2>();
            pts.Add(new point2(leftTopPoint));
            pts.Add(new point2(leftTopPoint + toRight * length));

            point2 pt2 = new point2();
            pt2 = leftTopPoint + toRight * length;
            pts.Add(new point2(pt2 + toBottom * width));
            pts.Add(new point2(leftTopPoint + toBottom * width));
            return pts;
        }
    }
}
