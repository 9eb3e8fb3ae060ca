/*
 * Tests the toolkit's own geometry types and helpers: HyLoop edges built from flat coordinate
 * lists, HyPlanarFace and HyPlane measurements, and MathCalcFunc point, line, circle and polygon
 * routines. It also covers the double comparison and rounding extensions and polygon boolean
 * operations through the PolygonBoolOperManager singleton. Loop and Square build loops, and
 * ToYzPlane turns a loop into the plane x = constant. Tests tilt loops by setting Z on both
 * endpoints that meet at a corner. One test also compares the toolkit area with ElementCommonFunc
 * on a Revit CurveLoop built from the same points.
 */
using System.Collections.Generic;
using System.Linq;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Xunit;

namespace Sollanix.QUAMEVIK.ToolKit.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// xy holds x,y pairs, and each pair becomes an edge to the next pair; j wraps to 0, so the
        /// last edge closes back to the first point.
        /// </summary>
        private static HyLoop Loop(double z, bool inner, params double[] xy)
        {
            var loop = new HyLoop { InnerLoop = inner };
            for (var i = 0; i < xy.Length; i += 2)
            {
                var j = (i + 2) % xy.Length;
                loop.Add(new HyLineSeg3D(new HyPoint3D(xy[i], xy[i + 1], z), new HyPoint3D(xy[j], xy[j + 1], z)));
            }
            return loop;
        }

        [Fact]
        public void PlanarFace_AreaSubtractsHoles_BoxAndPlaneFollowTheLoops()
        {
            var face = new HyPlanarFace();
            face.LoopList.Add(Loop(3, false, 0, 0, 10, 0, 10, 10, 0, 10));
            face.LoopList.Add(Loop(3, true, 2, 2, 6, 2, 6, 6, 2, 6));

            // The 10 by 10 outer square minus the 4 by 4 hole: 100 - 16 = 84.
            Assert.Equal(84, face.GetArea(), 6);
            var box = face.GetBox();
            Assert.Equal(new[] { 0.0, 10, 0, 10, 3, 3 }, new[] { box.MinX, box.MaxX, box.MinY, box.MaxY, box.MinZ, box.MaxZ });
            var plane = face.GetPlane();
            // The plane is z = 3, so any x and y at that height lies on it, while a point at 3.1
            // does not.
            Assert.True(plane.CheckPointOn(new HyPoint3D(-50, 70, 3)));
            Assert.False(plane.CheckPointOn(new HyPoint3D(1, 1, 3.1)));
        }

        [Fact]
        public void Plane_GivesHeightOfATiltedPlaneAndZeroForAVerticalOne()
        {
            // Triangle (0,0), (4,0), (4,4); the two edits below lift the corner (4,4) to z 4, both
            // as the end of edge 1 and as the start of edge 2.
            var tilted = Loop(0, false, 0, 0, 4, 0, 4, 4);
            tilted[1].EndPoint2.Z = 4;
            tilted[2].EndPoint1.Z = 4;
            var plane = tilted.GetPlane();
            // Through (0,0,0), (4,0,0) and (4,4,4) the plane is z = y, so at (1,2) the height is
            // 2.
            Assert.Equal(2, plane.GetZAxisValue(1, 2), 6);

            var vertical = new HyPlane { Point = new HyPoint3D(0, 0, 0) };
            vertical.ResetNormal(1, 0, 0);
            // A vertical plane has no single height for a given x and y, and it gives 0.
            Assert.Equal(0, vertical.GetZAxisValue(5, 5));
        }

        [Fact]
        public void PointInLoop_TellsInsideOnsideAndOutside()
        {
            var square = new List<HyPoint2D> { new HyPoint2D(0, 0), new HyPoint2D(10, 0), new HyPoint2D(10, 10), new HyPoint2D(0, 10) };
            // With tolerance 0.01, (10,5) lies on the right edge and counts as on the side.
            Assert.Equal(PointLoopPosType.ptInside, MathCalcFunc.CalcPointLoopPos(new HyPoint2D(5, 5), square, 0.01));
            Assert.Equal(PointLoopPosType.ptOnside, MathCalcFunc.CalcPointLoopPos(new HyPoint2D(10, 5), square, 0.01));
            Assert.Equal(PointLoopPosType.Outside, MathCalcFunc.CalcPointLoopPos(new HyPoint2D(15, 5), square, 0.01));
        }

        [Fact]
        public void Lines_IntersectAndAreMeasured()
        {
            var diagonal = MathCalcFunc.MakeLine(new HyPoint2D(0, 0), new HyPoint2D(4, 4));
            var crossing = MathCalcFunc.MakeLine(new HyPoint2D(0, 4), new HyPoint2D(4, 0));
            var point = new HyPoint2D();
            // y = x and y = 4 - x meet at (2,2), and the result is filled in through the ref
            // argument.
            Assert.True(MathCalcFunc.LineIntersect(diagonal, crossing, ref point));
            Assert.Equal(2, point.X, 6);
            Assert.Equal(2, point.Y, 6);
            // From (4,0) to the line y = x the distance is 4/√2 = √8.
            Assert.Equal(System.Math.Sqrt(8), MathCalcFunc.Distance(new HyPoint2D(4, 0), diagonal), 6);

            // Left and Right are the x extremes -2 and 5; Top is the largest y, 7, and Bottom the
            // smallest, -1.
            var rect = MathCalcFunc.GetShapeHyRect(new List<HyPoint2D> { new HyPoint2D(1, 7), new HyPoint2D(-2, 3), new HyPoint2D(5, -1) });
            Assert.Equal(new[] { -2.0, 5, 7, -1 }, new[] { rect.Left, rect.Right, rect.Top, rect.Bottom });
        }

        [Fact]
        public void DoubleRules_CompareWithinToleranceAndRoundToAnExponent()
        {
            // 1.0004 is within 0.001 of 1.0, so the result is 0; 1.0 is below 1.01 by more than
            // the tolerance, so it is -1.
            Assert.Equal(0, 1.0004.CompareValue(1.0, 0.001));
            Assert.Equal(-1, 1.0.CompareValue(1.01, 0.001));
            Assert.True(2.5.SameValue(2.5000001, 1e-6));
            // Exponent 2 rounds to hundreds, and 1250 goes up to 1300; -6 keeps six decimals,
            // turning -0.1234567 into -0.123457.
            Assert.Equal(1300, 1250.0.RoundTo(2));
            Assert.Equal(-0.123457, (-0.1234567).RoundTo(-6), 9);
        }

        private static HyLoop Square(double x, double y, double size, double z = 0, bool inner = false) =>
            Loop(z, inner, x, y, x + size, y, x + size, y + size, x, y + size);

        /// <summary>
        /// Maps each point (x, y, z) to (x0, x, y), so the loop's XY shape lies in the plane X = x0
        /// and its own z is dropped.
        /// </summary>
        private static HyLoop ToYzPlane(HyLoop loop, double x)
        {
            var turned = new HyLoop();
            foreach (var seg in loop.GetEdgeList())
            {
                turned.Add(new HyLineSeg3D(new HyPoint3D(x, seg.EndPoint1.X, seg.EndPoint1.Y), new HyPoint3D(x, seg.EndPoint2.X, seg.EndPoint2.Y)));
            }
            return turned;
        }

        [Fact]
        public void BoolOper_ClipsLoopsInTheirOwnPlane()
        {
            var manager = PolygonBoolOperManager.Instance;
            // Two 10 by 10 squares at z 3, offset by 5, overlap in a 5 by 5 square of area 25, and
            // the result stays at z 3.
            var meet = manager.DoBoolOper(GpcOperation.GPC_INT, new List<HyLoop> { Square(0, 0, 10, 3) }, new List<HyLoop> { Square(5, 5, 10, 3) });
            Assert.Single(meet);
            Assert.Equal(25, System.Math.Abs(meet[0].Area()), 6);
            Assert.All(meet[0].GetLoopPoints(), p => Assert.Equal(3, p.Z, 6));

            var union = manager.DoBoolOper(GpcOperation.Union, new List<HyLoop> { Square(0, 0, 10, 3) }, new List<HyLoop> { Square(5, 5, 10, 3) });
            // The union is 100 + 100 - 25 = 175 in one loop.
            Assert.Equal(175, System.Math.Abs(union.Single().Area()), 6);

            // Both squares are turned into the plane X = 2, so the clip has to work outside the XY
            // plane.
            var holed = manager.DoBoolOper(GpcOperation.Difference, new List<HyLoop> { ToYzPlane(Square(0, 0, 10), 2) }, new List<HyLoop> { ToYzPlane(Square(2, 2, 2), 2) });
            // The result is the outer loop and then the hole, flagged by InnerLoop, leaving 100 -
            // 4 = 96.
            Assert.Equal(new[] { false, true }, holed.Select(l => l.InnerLoop).ToArray());
            Assert.All(holed.SelectMany(l => l.GetLoopPoints()), p => Assert.Equal(2, p.X, 6));
            Assert.Equal(96, System.Math.Abs(holed[0].Area()) - System.Math.Abs(holed[1].Area()), 6);
        }

        [Fact]
        public void BoolOper_LoopsInAnotherPlaneAreNotClipped()
        {
            // The same squares as above, but with the second one at z 4.
            var subject = new List<HyLoop> { Square(0, 0, 10, 3) };
            var above = new List<HyLoop> { Square(5, 5, 10, 4) };

            // Loops a unit apart in z don't clip: the difference keeps the whole 100 square and
            // the intersection is empty.
            var kept = PolygonBoolOperManager.Instance.DoBoolOper(GpcOperation.Difference, subject, above);
            Assert.Equal(100, kept.Single().Area(), 6);
            Assert.Empty(PolygonBoolOperManager.Instance.DoBoolOper(GpcOperation.Intersection, subject, above));
            // With altDiff 1 the unit gap no longer keeps the loops apart, and the intersection
            // yields one loop.
            Assert.Single(PolygonBoolOperManager.Instance.DoBoolOper(GpcOperation.Intersection, subject, above, altDiff: 1));
        }

        [Fact]
        public void BoolOper_UnionOfLoopsInTwoPlanesKeepsBoth()
        {
            var union = PolygonBoolOperManager.Instance.DoBoolOper(GpcOperation.Union, new List<HyLoop> { Square(0, 0, 10, 3) }, new List<HyLoop> { Square(5, 5, 10, 4) });
            // The union returns both loops, each at its own height, with the subject first.
            Assert.Equal(new[] { 3.0, 4.0 }, union.Select(l => l.GetLoopPoints()[0].Z).ToArray());
        }

        [Fact]
        public void Area_OfAnLShapedLoopLeavesTheNotchOut()
        {
            // An L shape: the 2 by 2 square (0,0)-(2,2) with the 1 by 1 corner (1,1)-(2,2) cut
            // out, so 4 - 1 = 3.
            double[] xy = { 2, 1, 1, 1, 1, 2, 0, 2, 0, 0, 2, 0 };
            Assert.Equal(3, Loop(0, false, xy).Area(), 6);

            // The same corners as Revit lines, so ElementCommonFunc.GetPolygonArea must give the
            // same 3.
            var curves = new List<Autodesk.Revit.DB.Curve>();
            for (var i = 0; i < xy.Length; i += 2)
            {
                var j = (i + 2) % xy.Length;
                curves.Add(Autodesk.Revit.DB.Line.CreateBound(new Autodesk.Revit.DB.XYZ(xy[i], xy[i + 1], 0), new Autodesk.Revit.DB.XYZ(xy[j], xy[j + 1], 0)));
            }
            Assert.Equal(3, Sollanix.QUAMEVIK.ToolKit.Revit.ElementCommonFunc.GetPolygonArea(Autodesk.Revit.DB.CurveLoop.Create(curves)), 6);
        }

        [Fact]
        public void PointInLoop_InATiltedPlane()
        {
            var tilted = Square(0, 0, 10);
            // These four edits lift both corners with y 10 to z 10, so the square lies in the
            // plane z = y.
            tilted[1].EndPoint2.Z = 10;
            tilted[2].EndPoint1.Z = 10;
            tilted[2].EndPoint2.Z = 10;
            tilted[3].EndPoint1.Z = 10;
            // (5,5,5) is on that plane and inside the square; (15,5,5) is on the plane but beyond
            // x 10.
            Assert.Equal(PointLoopPosType.ptInside, MathCalcFunc.CalcPointLoopPos(new HyPoint3D(5, 5, 5), tilted));
            Assert.Equal(PointLoopPosType.ptOutside, MathCalcFunc.CalcPointLoopPos(new HyPoint3D(15, 5, 5), tilted));
        }

        [Fact]
        public void OuterPolygon_OffsetsAFlatLoop()
        {
            // Offsetting a 10 by 10 square by 1 gives a 12 by 12 square of area 144, still with
            // four edges at z 3.
            var outer = MathCalcFunc.OuterPolygon(Square(0, 0, 10, 3), 1);
            Assert.Equal(4, outer.Count);
            Assert.Equal(144, System.Math.Abs(outer.Area()), 6);
            Assert.All(outer.GetLoopPoints(), p => Assert.Equal(3, p.Z, 6));
        }

        [Fact]
        public void MergeSegments_JoinsOverlappingCollinearSegments()
        {
            // The segments overlap on [5,10] along the x axis and are listed with the later one
            // first; merged, they cover [0,15], length 15.
            var merged = MathCalcFunc.MergeSegments(new List<HyLineSeg3D>
            {
                new HyLineSeg3D(new HyPoint3D(5, 0, 0), new HyPoint3D(15, 0, 0)),
                new HyLineSeg3D(new HyPoint3D(0, 0, 0), new HyPoint3D(10, 0, 0)),
            });
            Assert.Equal(15, merged.Single().GetLength(), 6);
        }

        [Fact]
        public void PolygonArea_OfATriangleInATiltedPlane()
        {
            var triangle = new List<HyPoint3D> { new HyPoint3D(0, 0, 0), new HyPoint3D(1, 0, 0), new HyPoint3D(0, 1, 1) };
            // The edge vectors (1,0,0) and (0,1,1) have a cross product of length √2, so the area
            // is √2/2, not the 1/2 of the flat outline.
            Assert.Equal(System.Math.Sqrt(2) / 2, MathCalcFunc.GetPolygonArea(triangle), 6);
        }

        [Fact]
        public void Circle_MeetsAVerticalLineAtItsX()
        {
            var points = new List<HyPoint2D>();
            // The line x = 3 meets the circle of radius 5 about the origin where y² = 25 - 9, so
            // at y = ±4; points is filled in place.
            Assert.True(MathCalcFunc.Intersect(MathCalcFunc.MakeLine(new HyPoint2D(3, -9), new HyPoint2D(3, 9)), new HyPoint2D(0, 0), 5, points));
            Assert.All(points, p => Assert.Equal(3, p.X, 6));
            Assert.Equal(new[] { -4.0, 4 }, points.Select(p => System.Math.Round(p.Y, 6)).OrderBy(y => y));
        }

        [Fact]
        public void CollinearPoints_AreDroppedTillOnlyTheCornersStay()
        {
            var points = new List<HyPoint3D> { new HyPoint3D(0, 0, 0), new HyPoint3D(1, 0, 0), new HyPoint3D(2, 0, 0), new HyPoint3D(3, 0, 0), new HyPoint3D(3, 3, 0) };
            // The list is changed in place: (1,0,0) and (2,0,0) sit between collinear neighbours
            // and are removed, leaving x 0, 3, 3.
            MathCalcFunc.DelNeighbCollinearPoints(points);
            Assert.Equal(new[] { 0.0, 3, 3 }, points.Select(p => p.X));
        }

        [Fact]
        public void PlaneSection_OfAUShapedFace_LeavesTheNotchOut()
        {
            var face = new HyPlanarFace();
            // A U shape: the 3 by 3 square with a notch from x 1 to 2 and y 1 to 3, open at the
            // top.
            face.LoopList.Add(Loop(0, false, 0, 0, 3, 0, 3, 3, 2, 3, 2, 1, 1, 1, 1, 3, 0, 3));
            var plane = new HyPlane { Point = new HyPoint3D(0, 2, 0) };
            plane.ResetNormal(0, 1, 0);
            var segments = new List<HyLineSeg3D>();

            // The plane y = 2 crosses both arms, giving two segments of length 1, from x 0 to 1
            // and from 2 to 3, and none across the notch.
            Assert.True(MathCalcFunc.Intersect(plane, face, ref segments));
            Assert.Equal(new[] { 1.0, 1 }, segments.Select(s => System.Math.Round(s.GetLength(), 6)));
        }

        [Fact]
        public void Digit2Chinese_ReadsARunOfZerosAsOne()
        {
            // 10010 has zeros in both the thousands and the hundreds, yet its expected text holds
            // a single zero character; 1000 ends in zeros and has none.
            Assert.Equal("一百零五", MathCalcFunc.Digit2Chinese(105));
            Assert.Equal("一千", MathCalcFunc.Digit2Chinese(1000));
            Assert.Equal("一万零一十", MathCalcFunc.Digit2Chinese(10010));
        }

        [Fact]
        public void Line3D_GivesTheCoordinateOnTheLine()
        {
            // The line is (1,2,0) + t(1,1,2).
            var line = new TGLine3D();
            line.SetFixedPoint(1, 2, 0);
            line.SetVector(1, 1, 2);
            // The expected values fit that line: y = 5 is t = 3, giving x = 4; x = 4 is also t =
            // 3, giving y = 5; x = 3 is t = 2, giving z = 4.
            Assert.True(line.GetXValue(5, 0, out var x));
            Assert.True(line.GetYValue(4, 0, out var y));
            Assert.True(line.GetZValue(3, 0, out var z));
            Assert.Equal(new[] { 4.0, 5, 4 }, new[] { x, y, z });
        }
    }
}
