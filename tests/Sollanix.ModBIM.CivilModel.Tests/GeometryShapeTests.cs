/*
 * Checks the 2D and 3D value types of the geometry utilities one behaviour at a time: bounding box
 * rotation, shrinking and copying, arc size and tessellation, point mirroring and distances, 4x4
 * and 3x3 matrices, and line equality with hashing. Results are floating point, so coordinates are
 * compared within 1e-9 or to a set number of decimals.
 */
using System;
using System.Linq;
using Sollanix.ModBIM.CivilModel.Utils.Geometry;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    public class GeometryShapeTests
    {
        [Fact]
        public void BoundingBox_Rotated_BoundsTheTurnedCorners()
        {
            // A quarter turn about the origin maps (x,y) to (-y,x), taking corner (2,1) to (-1,2).
            // The turned 2 x 1 box therefore spans x from -1 to 0 and y from 0 to 2.
            var box = new GeomBoundingbox2(0, 0, 2, 1).Rotate(new point2(0, 0), Math.PI / 2);

            Assert.True(box.MinPoint.IsEqualTo(new point2(-1, 0), 1e-9));
            Assert.True(box.MaxPoint.IsEqualTo(new point2(0, 2), 1e-9));
        }

        [Fact]
        public void BoundingBox_ShrunkPastHalfItsSide_CollapsesToCenter()
        {
            var box = new GeomBoundingbox2(0, 0, 4, 2);

            // Shrinking by 1.5 pushes y past half the height: 1.5 is greater than 0.5. The test
            // expects the whole box, x included, to fall to its centre (2,1).
            box.Offset(-1.5);

            Assert.True(box.MinPoint.IsEqualTo(new point2(2, 1), 1e-9));
            Assert.True(box.MaxPoint.IsEqualTo(new point2(2, 1), 1e-9));
        }

        [Fact]
        public void BoundingBox_CopyGrown_LeavesTheOriginalAsItWas()
        {
            var box = new GeomBoundingbox2(0, 0, 4, 2);
            // Growing the copy must not move box, so the copy has to hold its own corner points.
            var copy = new GeomBoundingbox2(box);

            copy.AddPoint(new point2(6, 3));
            // After AddPoint takes the max corner to (6,3), only that corner is checked after
            // expandBy(-1,-1).
            copy.expandBy(new vector2(-1, -1));

            Assert.True(box.MinPoint.IsEqualTo(new point2(0, 0), 1e-9));
            Assert.True(box.MaxPoint.IsEqualTo(new point2(4, 2), 1e-9));
            Assert.True(copy.MaxPoint.IsEqualTo(new point2(6, 3), 1e-9));
        }

        [Fact]
        public void Arcs_FromAnglesOrCoincidentEnds_HaveTheirSize()
        {
            // A quarter arc of radius 1 is π/2 ≈ 1.5708 long. In the three-point form with both
            // ends at the origin, (2,0) lies opposite them, giving radius 1.
            Assert.Equal(Math.PI / 2, new arc2(new point2(0, 0), 1, 0, Math.PI / 2).length, 6);
            Assert.Equal(1, new arc2(new point2(0, 0), new point2(2, 0), new point2(0, 0)).radius, 9);
        }

        [Fact]
        public void Arc_CrossingAngleZero_TessellatesAlongItsSweep()
        {
            // Through (0,-1), (1,0) and (0,1), the arc is the right half of the unit circle
            // crossing angle 0. Every tessellated point must keep x ≥ 0, so the arc is not swept
            // the long way round the left.
            var arc = new arc2(new point2(0, -1), new point2(1, 0), new point2(0, 1));

            var points = arc.Tessellate(0.5);

            Assert.Equal(8, points.Count);
            Assert.All(points, p => Assert.True(p.X > -1e-9));
        }

        [Fact]
        public void Points_MirrorAboutALine_AndMeasureToASegment()
        {
            // Mirroring (3,1) in the x axis through the origin gives (3,-1). (1,1,0) lies 1 above
            // the segment from the origin to (4,0,0).
            Assert.True(new point2(3, 1).MirrorTo(new point2(0, 0), new vector2(1, 0)).IsEqualTo(new point2(3, -1), 1e-9));
            Assert.Equal(1, new point3(1, 1, 0).DistanceToLineSegment(new point3(0, 0, 0), new point3(4, 0, 0)), 9);
        }

        [Fact]
        public void Matrix4_ScaleAboutCenter_AndCopiedScaleInverse()
        {
            // Scaling by 2 about (1,1,1) is x' = 2x - 1, so the diagonal holds 2 and the
            // translation column holds -1.
            var scale = matrix4.Scale(2, new point3(1, 1, 1));
            // The inverse of scale (2,4,8) has 1/2, 1/4 and 1/8 on its diagonal. Building it from
            // a copy checks that the copy constructor keeps the entries.
            var inverse = new matrix4(matrix4.Scale(new vector3(2, 4, 8))).Inverse();

            Assert.Equal(new[] { 2.0, -1.0, 2.0, -1.0 }, new[] { scale[0, 0], scale[0, 3], scale[1, 1], scale[1, 3] });
            Assert.Equal(new[] { 0.5, 0.25, 0.125 }, new[] { inverse[0, 0], inverse[1, 1], inverse[2, 2] });
        }

        [Fact]
        public void Matrix4_Lookat_StandsAtTheEye()
        {
            var frame = matrix4.Lookat(new vector4(0, -5, 0, 1), new vector4(0, 0, 0, 1), new vector4(0, 0, 1, 0));
            // The eye is at (0,-5,0), looking at the origin with z up. The point 5 along -z from
            // the frame must map onto the target at the origin, which is 5 from the eye.
            vector4 ahead = frame.Transform(new vector4(0, 0, -5, 1));

            Assert.Equal(new[] { 0.0, 0, 0 }, new[] { ahead.X, ahead.Y, ahead.Z }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void Matrix3_Zeroed_IsZero()
        {
            var matrix = new matrix3(1, 2, 0, 2, 4, 0, 0, 0, 1);

            // Zero must clear all nine entries in place, including those of a matrix whose second
            // row is twice its first.
            matrix.Zero();

            Assert.True(matrix.IsZero());
        }

        [Fact]
        public void Lines_ThatCompareEqual_HashEqual()
        {
            var first = new line2(new point2(0, 0), new point2(3, 4));
            var second = new line2(new point2(0, 0), new point2(3, 4));

            // Equal lines must hash equal to act as one key in dictionaries and sets.
            Assert.True(first.Equals(second));
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }
    }
}
