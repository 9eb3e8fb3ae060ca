/*
 * Checks the planar algorithms of the geometry utilities: convex hull, oriented bounding boxes,
 * segment and circle intersection, vector direction tests and a swap helper. A default GeomTol
 * supplies the tolerance the algorithms take, and intersection hits are collected into a list
 * passed by ref.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollanix.ModBIM.CivilModel.Utils.Geometry;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Pairs a flat x,y list into points; an odd count would make xy[i + 1] throw on the last
        /// pass.
        /// </summary>
        private static List<point2> Points(params double[] xy)
        {
            var list = new List<point2>();
            for (var i = 0; i < xy.Length; i += 2)
                list.Add(new point2(xy[i], xy[i + 1]));
            return list;
        }

        [Fact]
        public void ConvexHull_KeepsTheCornersOnly()
        {
            // (2,1) and (1,2) lie inside, and (4,1.5) lies on the right edge between two corners,
            // so only the four corners remain.
            var hull = new HullConvexAlgorithm(new GeomTol()).GetConvexHull(Points(0, 0, 4, 0, 4, 3, 0, 3, 2, 1, 1, 2, 4, 1.5));

            Assert.Equal(4, hull.Points.Count);
            Assert.All(Points(0, 0, 4, 0, 4, 3, 0, 3), corner => Assert.Contains(hull.Points, p => p.IsEqualTo(corner, 1e-9)));
        }

        [Fact]
        public void OrientedBox_OfATurnedRectangle_HasItsSides()
        {
            double a = Math.PI / 6, c = Math.Cos(a), s = Math.Sin(a);
            // Turns a 4 x 2 rectangle plus an inner point by 30° about the origin.
            var turned = Points(0, 0, 4, 0, 4, 2, 0, 2, 1, 1)
                .Select(p => new point2(p.X * c - p.Y * s, p.X * s + p.Y * c)).ToList();

            var box = new OBBAlgorithm(new GeomTol()).GetOBB(turned);

            Assert.Equal(4, Math.Max(box._xlength, box._ylength), 6);
            Assert.Equal(2, Math.Min(box._xlength, box._ylength), 6);
            Assert.Equal(0, Math.Abs(box._xVec.DotProduct(box._yVec)), 6);
            // The centre is (2,1) turned by 30°: x = 2cos30° − sin30° ≈ 1.232 and y = 2sin30° +
            // cos30° ≈ 1.866.
            Assert.Equal(2 * c - 1 * s, box.Center.X, 6);
            Assert.Equal(2 * s + 1 * c, box.Center.Y, 6);
        }

        [Fact]
        public void OrientedBox_AlongAGivenAxis_MeasuresAlongIt()
        {
            // With the x axis fixed as (0,1), _xlength measures along y, giving 2, and _ylength
            // along x, giving 4, rather than the longer side being chosen.
            var box = new OBBAlgorithm(new GeomTol()).GetOBB(Points(0, 0, 4, 0, 4, 2, 0, 2), new vector2(0, 1));

            Assert.Equal(2, box._xlength, 6);
            Assert.Equal(4, box._ylength, 6);
        }

        [Fact]
        public void Segments_MeetOnlyWhereBothReach()
        {
            var tol = new GeomTol();
            var seg = new lineseg2(new point2(0, 0), new point2(4, 4));
            var points = new List<point2>();

            // The diagonals of the 4 x 4 square cross at (2,2).
            Assert.True(seg.Intersect(new lineseg2(new point2(0, 4), new point2(4, 0)), ref points, tol));
            Assert.True(points.Single().IsEqualTo(new point2(2, 2), 1e-9));
            // The second segment lies on x + y = 5, which meets y = x at (2.5,2.5). That point is
            // outside the second segment's x range of 5 to 6, so there is no hit.
            Assert.False(seg.Intersect(new lineseg2(new point2(5, 0), new point2(6, -1)), ref points, tol));
        }

        [Fact]
        public void Circle_CutByASegment_GivesTheHitsOnTheSegment()
        {
            var tol = new GeomTol();
            var circle = new circle2(new point2(0, 0), 5);
            var points = new List<point2>();

            // The line y = 3 cuts the radius-5 circle at x = ±4, since 3² + 4² = 5².
            Assert.True(new lineseg2(new point2(-10, 3), new point2(10, 3)).Intersect(circle, ref points, tol));
            Assert.Equal(new[] { -4.0, 4.0 }, points.Select(p => Math.Round(p.X, 9)).OrderBy(x => x));
            // Cleared so that the next check sees only its own hits.
            points.Clear();
            // Starting from x = 0, the segment reaches only the hit at x = 4.
            Assert.True(new lineseg2(new point2(0, 3), new point2(10, 3)).Intersect(circle, ref points, tol));
            Assert.Equal(4, points.Single().X, 9);
        }

        [Fact]
        public void Vectors_PointingOppositeWays_AreParallelButNotCondirectional()
        {
            var tol = new GeomTol();
            var east = new vector2(1, 0);

            // Condirectional requires the same sense, while parallel also accepts the opposite
            // sense.
            Assert.True(east.IsCondirectionalTo(new vector2(2, 0), tol));
            Assert.False(east.IsCondirectionalTo(new vector2(-1, 0), tol));
            Assert.True(east.IsParallelTo(new vector2(-1, 0), tol));
        }

        [Fact]
        public void Swap_ExchangesTheCallersValues()
        {
            double min = 4, max = 1;

            // Swap works through ref, so the caller's own variables are exchanged.
            GeomUtilTool<double>.Swap(ref min, ref max);

            Assert.Equal(1, min);
            Assert.Equal(4, max);
        }
    }
}
