/*
 * Static geometry and text helpers for 2D and 3D work with points, lines, segments, planes, loops
 * and polygons. They build on the System.Windows Vector, Vector3D and Point3D types and on the
 * program's own point, line, plane and loop types. Most decisions go through CompareValue, which
 * treats two doubles within a tolerance as equal, so methods take tolerances (ep_zero for
 * near-zero values, ep_point for coordinates) and pass them down the call chain. Work on a plane
 * is usually done by rotating it parallel to X-Y with RotateByAxis, solving in 2D, then rotating
 * back about the negated axis. Loop extraction runs as a pipeline: merge overlapping segments,
 * split them at crossings, build a point graph, prune dead ends, then walk the graph for closed
 * boundaries.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// Holds no state besides the constant below, so each method works only on its arguments.
    /// Results mostly come back through ref or out arguments or caller-supplied lists, together
    /// with a bool for success. Several methods also edit the objects they are given, for example
    /// TopIndex and TopologyList on points during loop extraction.
    /// </summary>
    public static class MathCalcFunc
    {
        public const int CommonFractionalDigit = 3;

        /// <summary>
        /// 计算二维向量的夹角，范围0-360，顺时针方向，向量为0返回0
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
           System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double CalcAngle(Vector vectorA, Vector vectorB)
        {
            // A Length of exactly 0 means the vector has no direction, so 0 is returned instead of
            // an angle. The test is exact, so a tiny but non-zero vector still gets a real angle.
            if (vectorA.Length.Equals(0) || vectorB.Length.Equals(0))
            {
                return 0;
            }

            // Vector.AngleBetween gives the signed angle in degrees from vectorA to vectorB, in
            // (-180, 180]. Adding 360 to a negative result moves it into [0, 360). Example: A =
            // (1,0) and B = (0,-1) give -90, which is returned as 270.
            double angle = Vector.AngleBetween(vectorA, vectorB);
            if (angle.CompareTo(0) < 0)
            {
                angle += 360;
            }
            return angle;
        }

        /// <summary>
        /// 计算直线和平面的夹角
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double CalcAngle(TGLine3D line, HyPlane plane)
        {
            if (plane == null)
            {
                return 0;
            }

            var normalVector = plane.GetNormalVector();
            var lineVector = new System.Windows.Media.Media3D.Vector3D(line.l, line.m, line.n);

            // Vector3D.AngleBetween is unsigned, in [0, 180], and measures the line direction
            // against the plane normal. The line-to-plane angle is the complement of that, and Abs
            // folds obtuse results into [0, 90]. Example: 30 degrees to the normal gives 60, and
            // 150 degrees gives |90 - 150| = 60. A line lying in the plane gives 0, and a line
            // along the normal gives 90.
            double angle = System.Windows.Media.Media3D.Vector3D.AngleBetween(normalVector, lineVector);
            return Math.Abs(90 - angle);
        }

        /// <summary>
        /// 计算空间中不共线三点的外接圆圆弧 数组 包含起点，终点, 不返回空，内容为空代表失败
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcArcPoints(HyPoint3D pointS, HyPoint3D pointM, HyPoint3D pointE,
            List<HyPoint3D> arcPoints, int pointCnt = 30, double ep_zero = 1e-6)
        {
            // Fails for collinear points (no circle passes through them), for a null output list,
            // or for fewer than three points, since the arc needs its start, its end and at least
            // one point between. On failure nothing is added to arcPoints. On success the points
            // are appended after whatever the list already holds.
            if (CheckCollinear(pointS, pointM, pointE) || arcPoints == null || pointCnt < 3)
            {
                return false;
            }

            HyPoint3D centerPoint = new HyPoint3D();

            if (!CalcCircleCenter(pointS, pointM, pointE, ref centerPoint))
            {
                return false;
            }

            // Radius vectors from the centre to each of the three points. The angles between them
            // decide how far the arc sweeps and which way it turns.
            System.Windows.Media.Media3D.Vector3D vectorS = new System.Windows.Media.Media3D.Vector3D(
                pointS.X - centerPoint.X, pointS.Y - centerPoint.Y, pointS.Z - centerPoint.Z);
            System.Windows.Media.Media3D.Vector3D vectorM = new System.Windows.Media.Media3D.Vector3D(
                pointM.X - centerPoint.X, pointM.Y - centerPoint.Y, pointM.Z - centerPoint.Z);
            System.Windows.Media.Media3D.Vector3D vectorE = new System.Windows.Media.Media3D.Vector3D(
                pointE.X - centerPoint.X, pointE.Y - centerPoint.Y, pointE.Z - centerPoint.Z);

            // AngleBetween is unsigned and at most 180, so it gives the short way from S to E. If
            // M lies on that short arc, SM + ME equals it; otherwise M is on the long side and the
            // sweep becomes 360 minus it. Example: S at 0°, E at 90°, M at 45° gives 45 + 45 = 90,
            // a sweep of 90. With M at 225°, SM and ME are both 135, the sum 270 differs from 90,
            // so the sweep becomes 270.
            double centerAngle = System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorS, vectorE);

            double angleSM = System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorS, vectorM);
            double angleME = System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorM, vectorE);

            if (CompareValue(centerAngle, (angleSM + angleME), ep_zero) != 0)
            {
                centerAngle = 360 - centerAngle;
            }

            System.Windows.Media.Media3D.Vector3D resultVector;
            // The rotation axis is the normal of the circle's plane, oriented so that a positive
            // rotation of S heads toward M. The cross product of the pair with the smaller angle
            // is used, because a pair near 180° would give a cross product of almost zero length
            // and an unreliable direction.
            if (CompareValue(angleSM, angleME, ep_zero) < 0)
            {
                resultVector = System.Windows.Media.Media3D.Vector3D.CrossProduct(vectorS, vectorM);
            }
            else
            {
                resultVector = System.Windows.Media.Media3D.Vector3D.CrossProduct(vectorM, vectorE);
            }

            // RotateByAxisCommon takes its axis as two points, so the axis is given as the centre
            // and the centre plus the cross-product vector.
            HyPoint3D axisEndPoint = new HyPoint3D(
                centerPoint.X + resultVector.X, centerPoint.Y + resultVector.Y,
                centerPoint.Z + resultVector.Z);

            // Angular step in radians between neighbouring output points: pointCnt points span
            // pointCnt - 1 intervals. Example: a 90° sweep with pointCnt 30 gives 90 / 29 ≈ 3.10°
            // per step.
            double theta = centerAngle / (pointCnt - 1) / 180 * Math.PI;

            // The arc opens with the exact start point rather than a rotated one, with its Index
            // carried across.
            HyPoint3D point = new HyPoint3D(pointS) { Index = pointS.Index };
            arcPoints.Add(point);

            List<HyPoint3D> oriPointList = new List<HyPoint3D>();
            oriPointList.Add(pointS);
            List<HyPoint3D> rotatePointList = new List<HyPoint3D>();

            // Interior points come from rotating the original start by theta·i for i =
            // 1..pointCnt-2, not by stepping on from the previous point, so rounding does not
            // build up. A rotation that fails skips its point, so the list can end up shorter than
            // pointCnt.
            for (int i = 1; i < pointCnt - 1; i++)
            {
                // The scratch list must be emptied on every pass, because RotateByAxisCommon
                // appends to it and element 0 is read back as the new point.
                rotatePointList.Clear();

                if (RotateByAxisCommon(oriPointList, centerPoint, axisEndPoint, theta * i, rotatePointList, ep_zero))
                {
                    arcPoints.Add(rotatePointList[0]);
                }
            }

            // The arc closes with the exact end point rather than a rotation by the full sweep, so
            // rotation rounding cannot move the arc's last point.
            HyPoint3D point1 = new HyPoint3D(pointE) { Index = pointE.Index };
            arcPoints.Add(point1);

            return true;
        }

        /// <summary>
        /// 计算共面不共线三点的外接圆圆弧点 数组 包含起点，终点, 不返回空，内容为空代表失败
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcArcPoints(HyPoint2D pointS, HyPoint2D pointM, HyPoint2D pointE,
            List<HyPoint2D> arcPoints, int pointCnt = 30, double ep_zero = 1e-6)
        {
            // Lifts the 2D points to z = 0, runs the 3D arc routine, then keeps only X and Y.
            // Results are appended to arcPoints without clearing it first. On failure arcPoints is
            // left as it was, because the 3D routine writes only into the temporary list.
            var point1 = new HyPoint3D(pointS.X, pointS.Y, 0);
            var point2 = new HyPoint3D(pointM.X, pointM.Y, 0);
            var point3 = new HyPoint3D(pointE.X, pointE.Y, 0);

            List<HyPoint3D> tempArcPoints = new List<HyPoint3D>();
            //计算空间点
            if (CalcArcPoints(point1, point2, point3, tempArcPoints, pointCnt, ep_zero))
            {
                for (int i = 0; i < tempArcPoints.Count; i++)
                {
                    HyPoint2D addArcPoint = new HyPoint2D(tempArcPoints[i].X, tempArcPoints[i].Y);
                    arcPoints.Add(addArcPoint);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 不共线三点形成的圆心角，角度制 deg
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double CalcCentralAngle(HyPoint3D pointS, HyPoint3D pointM, HyPoint3D pointE, double ep_zero = 1e-6)
        {
            // Repeats the sweep logic of the 3D CalcArcPoints without generating any points. A
            // result of 0 means the points are collinear or no centre was found; otherwise the
            // result is the arc from S through M to E, in degrees, between 0 and 360.
            if (CheckCollinear(pointS, pointM, pointE, ep_zero))
            {
                return 0;
            }

            HyPoint3D centerPoint = new HyPoint3D();
            if (!CalcCircleCenter(pointS, pointM, pointE, ref centerPoint))
            {
                return 0;
            }

            System.Windows.Media.Media3D.Vector3D vectorS = new System.Windows.Media.Media3D.Vector3D(
                pointS.X - centerPoint.X, pointS.Y - centerPoint.Y, pointS.Z - centerPoint.Z);
            System.Windows.Media.Media3D.Vector3D vectorM = new System.Windows.Media.Media3D.Vector3D(
                pointM.X - centerPoint.X, pointM.Y - centerPoint.Y, pointM.Z - centerPoint.Z);
            System.Windows.Media.Media3D.Vector3D vectorE = new System.Windows.Media.Media3D.Vector3D(
                pointE.X - centerPoint.X, pointE.Y - centerPoint.Y, pointE.Z - centerPoint.Z);

            double centerAngle = System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorS, vectorE);

            double angleSM = System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorS, vectorM);
            double angleME = System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorM, vectorE);

            // Short-versus-long arc rule: when SM + ME does not match SE within ep_zero, M lies on
            // the long side. Example: points at 0°, 180° and 270° on a circle give SE = 90, SM =
            // 180 and ME = 90; the sum 270 differs from 90, so the result is 270.
            if (CompareValue(centerAngle, (angleSM + angleME), ep_zero) != 0)
            {
                centerAngle = 360 - centerAngle;
            }
            return centerAngle;
        }

        /// <summary>
        /// 共面不共线三点形成的圆心角，角度制 deg
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double CalcCentralAngle(HyPoint2D pointS, HyPoint2D pointM, HyPoint2D pointE, double ep_zero = 1e-6)
        {
            // Lifts the points to z = 0 and defers to the 3D overload, so a result of 0 again
            // signals failure.
            var point1 = new HyPoint3D(pointS.X, pointS.Y, 0);
            var point2 = new HyPoint3D(pointM.X, pointM.Y, 0);
            var point3 = new HyPoint3D(pointE.X, pointE.Y, 0);
            return CalcCentralAngle(point1, point2, point3, ep_zero);
        }

        /// <summary>
        /// 空间坐标，计算三点外接圆圆心
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcCircleCenter(HyPoint3D point1, HyPoint3D point2, HyPoint3D point3, ref HyPoint3D centerPoint)
        {
            // The centre is where three planes meet: the plane through the three points and the
            // perpendicular-bisector planes of P1P2 and P1P3. The 3×3 system is solved with
            // cofactors and a determinant.
            if (CheckCollinear(point1, point2, point3))
            {
                return false;
            }

            // detA, detB and detC are the components of (P2 - P1) × (P3 - P1), the normal of the
            // plane through the points. detD is minus the normal dotted with P1, so the plane
            // reads detA·x + detB·y + detC·z + detD = 0.
            double detA = point1.Y * point2.Z - point1.Y * point3.Z - point1.Z * point2.Y +
                          point1.Z * point3.Y + point2.Y * point3.Z - point3.Y * point2.Z;
            double detB = -point1.X * point2.Z + point1.X * point3.Z + point1.Z * point2.X -
                          point1.Z * point3.X - point2.X * point3.Z + point3.X * point2.Z;
            double detC = point1.X * point2.Y - point1.X * point3.Y - point1.Y * point2.X +
                          point1.Y * point3.X + point2.X * point3.Y - point3.X * point2.Y;
            double detD = -point1.X * point2.Y * point3.Z + point1.X * point3.Y * point2.Z +
                          point2.X * point1.Y * point3.Z - point3.X * point1.Y * point2.Z -
                          point2.X * point3.Y * point1.Z + point3.X * point2.Y * point1.Z;

            // Setting |P - P1|² = |P - P2|² and cancelling the squares gives a1·x + a2·y + a3·z +
            // a0 = 0, the bisector plane of P1P2. The b terms below do the same for P1P3.
            double a1 = 2 * (point2.X - point1.X);
            double a2 = 2 * (point2.Y - point1.Y);
            double a3 = 2 * (point2.Z - point1.Z);
            double a0 = Math.Pow(point1.X, 2) + Math.Pow(point1.Y, 2) + Math.Pow(point1.Z, 2) - Math.Pow(point2.X, 2) - Math.Pow(point2.Y, 2) - Math.Pow(point2.Z, 2);

            double b1 = 2 * (point3.X - point1.X);
            double b2 = 2 * (point3.Y - point1.Y);
            double b3 = 2 * (point3.Z - point1.Z);
            double b0 = Math.Pow(point1.X, 2) + Math.Pow(point1.Y, 2) + Math.Pow(point1.Z, 2) - Math.Pow(point3.X, 2) - Math.Pow(point3.Y, 2) - Math.Pow(point3.Z, 2);

            // x1..z3 are cofactors of the coefficient matrix built from the three plane equations,
            // and det is its determinant. Each centre coordinate is minus the cofactor-weighted
            // sum of the constants (detD, a0, b0), divided by det.
            double x1 = a2 * b3 - b2 * a3;
            double x2 = -(a1 * b3 - b1 * a3);
            double x3 = a1 * b2 - b1 * a2;
            double y1 = -(detB * b3 - b2 * detC);
            double y2 = detA * b3 - b1 * detC;
            double y3 = -(detA * b2 - b1 * detB);
            double z1 = detB * a3 - a2 * detC;
            double z2 = -(detA * a3 - a1 * detC);
            double z3 = detA * a2 - a1 * detB;
            double det = detA * a2 * b3 + detB * a3 * b1 + detC * a1 * b2 - detC * a2 * b1 - detB * a1 * b3 - detA * a3 * b2;

            // The check at the top keeps det away from zero for clearly non-collinear points.
            // centerPoint must be an existing object, because only its X, Y and Z are written.
            centerPoint.X = -(x1 * detD + y1 * a0 + z1 * b0) / det;
            centerPoint.Y = -(x2 * detD + y2 * a0 + z2 * b0) / det;
            centerPoint.Z = -(x3 * detD + y3 * a0 + z3 * b0) / det;

            return true;
        }

        /// <summary>
        /// 计算两条二维线的夹角(0-180)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double CalcHlAngle(HyLineSeg2D lineSeg)
        {
            // Takes the direction from EndPoint2 to EndPoint1 and measures it from +X with
            // CalcTwoVectorRadian, which turns clockwise with Y up, then converts the result to
            // degrees in [0, 360).
            double lx = lineSeg.EndPoint1.X - lineSeg.EndPoint2.X;
            double ly = lineSeg.EndPoint1.Y - lineSeg.EndPoint2.Y;

            double angle = CalcTwoVectorRadian(1, 0, lx, ly) * 180 / Math.PI;

            // A line has no direction, so angles above 180 are folded by subtracting 180. Example:
            // EndPoint1 - EndPoint2 = (-1, 1) gives 225°, returned as 45°. Exactly 180 is kept, so
            // a horizontal segment reads 0 or 180 depending on its endpoint order.
            if (angle > 180)
            {
                return angle - 180;
            }
            return angle;
        }

        /// <summary>
        /// 计算直线上以固定点为中心，长度为2dist的线段端点坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcLinePointsByFixed(HyPoint3D fixedPoint, TGLine3D line, double dist,
            ref HyPoint3D point1, ref HyPoint3D point2, double ep_zero = 1e-06)
        {
            // point1 and point2 must already exist, because they are filled in place. fixedPoint
            // must lie on the line within ep_zero. A dist within ep_zero of 0 puts both outputs at
            // fixedPoint and skips the direction check.
            if (fixedPoint == null || point1 == null || point2 == null)
            {
                return false;
            }

            if (!CheckPointOnLine(fixedPoint, line, ep_zero))
            {
                return false;
            }

            if (CompareValue(dist, 0, ep_zero) == 0)
            {
                point1.Assign(fixedPoint);
                point2.Assign(fixedPoint);
                return true;
            }

            // The direction is scaled to length dist; point1 adds it to fixedPoint and point2
            // subtracts it. Example: direction (0, 3, 4) and dist 10 give an offset of (0, 6, 8).
            // A negative dist swaps which side each output lands on.
            System.Windows.Media.Media3D.Vector3D vector
                = new System.Windows.Media.Media3D.Vector3D(line.l, line.m, line.n);
            double vetorLength = vector.Length;
            if (CompareValue(vetorLength, 0, ep_zero) == 0)
            {
                return false;
            }

            vector.X = vector.X * dist / vetorLength;
            vector.Y = vector.Y * dist / vetorLength;
            vector.Z = vector.Z * dist / vetorLength;

            point1.X = fixedPoint.X + vector.X;
            point1.Y = fixedPoint.Y + vector.Y;
            point1.Z = fixedPoint.Z + vector.Z;

            point2.X = fixedPoint.X - vector.X;
            point2.Y = fixedPoint.Y - vector.Y;
            point2.Z = fixedPoint.Z - vector.Z;

            return true;
        }

        /// <summary>
        /// 计算两条共线线段的重叠情况
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static OverlapType CalcOverlapType(HyLineSeg2D firSeg, HyLineSeg2D secSeg, double eplisonZero = 1E-6, double eplisonP = 0.001)
        {
            // Tests each endpoint of each segment for lying on the other segment, using eplisonP
            // as the coordinate tolerance, and compares the two lengths. Collinearity of the two
            // segments is not checked here.
            OverlapType overlapType = OverlapType.otNone;

            bool samePon1 = CheckPointOnSegment(firSeg.EndPoint1, secSeg, eplisonZero, eplisonP);
            bool samePon2 = CheckPointOnSegment(firSeg.EndPoint2, secSeg, eplisonZero, eplisonP);
            bool samePoh1 = CheckPointOnSegment(secSeg.EndPoint1, firSeg, eplisonZero, eplisonP);
            bool samePoh2 = CheckPointOnSegment(secSeg.EndPoint2, firSeg, eplisonZero, eplisonP);

            double firSegLen = firSeg.GetLength();
            double secSegLen = secSeg.GetLength();

            // Checked in order: first segment inside the second, second inside the first, then
            // partial overlap. Equal lengths in either containment case mean the same segment. Any
            // pair that matches none of these, including segments that only touch end to end or do
            // not meet at all, stays otNone.
            if (samePon1 && samePon2)
            {
                if (CompareValue(firSegLen, secSegLen, eplisonP) == 0)
                {
                    overlapType = OverlapType.otEntire;
                }
                else
                {
                    overlapType = OverlapType.otFirOnSec;
                }
            }
            else if (samePoh1 && samePoh2)
            {
                if (CompareValue(firSegLen, secSegLen, eplisonP) == 0)
                {
                    overlapType = OverlapType.otEntire;
                }
                else
                {
                    overlapType = OverlapType.otSecOnFir;
                }
            }
            else if ((samePon1 && !samePon2) || (!samePon1 && samePon2))
            {
                if ((samePoh1 && !samePoh2) || (!samePoh1 && samePoh2))
                {
                    // A partial overlap needs an end of the first segment that lies on the second
                    // without coinciding with either end of the second. Example: (0,0)-(5,0) and
                    // (3,0)-(8,0) give otPartial, while (0,0)-(5,0) and (5,0)-(8,0) share only
                    // (5,0) and give otNone.
                    if (samePon1 && !CheckIsSamePoint(firSeg.EndPoint1, secSeg.EndPoint1, eplisonP) &&
                        !CheckIsSamePoint(firSeg.EndPoint1, secSeg.EndPoint2, eplisonP))
                    {
                        overlapType = OverlapType.otPartial;
                    }
                    else if (samePon2 && !CheckIsSamePoint(firSeg.EndPoint2, secSeg.EndPoint1, eplisonP) &&
                        !CheckIsSamePoint(firSeg.EndPoint2, secSeg.EndPoint2, eplisonP))
                    {
                        overlapType = OverlapType.otPartial;
                    }
                }
            }
            return overlapType;
        }

        /// <summary>
        /// 计算三维点到直线的垂点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcPerpendicularPoint(System.Windows.Media.Media3D.Point3D point,
            TGLine3D line, ref System.Windows.Media.Media3D.Point3D perPoint, double ep_zero = 1e-8)
        {
            // A point already on the line, within ep_zero and the default ep_point, is its own
            // foot. A zero direction vector cannot give a foot, so the method returns false for
            // it.
            if (CheckPointOnLine(point, line, ep_zero))
            {
                perPoint.X = point.X;
                perPoint.Y = point.Y;
                perPoint.Z = point.Z;
                return true;
            }

            if (CompareValue(line.l, 0, ep_zero) == 0 && CompareValue(line.m, 0, ep_zero) == 0 && CompareValue(line.n, 0, ep_zero) == 0)
            {
                return false;
            }

            // Parameter of the foot along P0 + t·d: t = ((point - P0)·d) / (d·d). Example: a line
            // through (0,0,0) with direction (2,0,0) and the point (3,4,0) give t = 6 / 4 = 1.5
            // and the foot (3,0,0). The direction need not be unit length.
            double value = ((point.X - line.x) * line.l + (point.Y - line.y) * line.m + (point.Z - line.z) * line.n) /
                           (Math.Pow(line.l, 2) + Math.Pow(line.m, 2) + Math.Pow(line.n, 2));

            perPoint.X = value * line.l + line.x;
            perPoint.Y = value * line.m + line.y;
            perPoint.Z = value * line.n + line.z;

            return true;
        }

        /// <summary>
        /// 计算点到直线的垂点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcPerpendicularPoint(HyPoint2D point, TGLine2D line, ref HyPoint2D perPoint, double ep_zero = 1e-6)
        {
            // A point on the line is its own foot, and a line with a and b both near 0 has no
            // foot. perPoint must be an existing object, because it is filled in place.
            if (CheckPointOnLine(point, line, ep_zero))
            {
                perPoint.X = point.X;
                perPoint.Y = point.Y;
                return true;
            }

            if (CompareValue(line.a, 0, ep_zero) == 0 && CompareValue(line.b, 0, ep_zero) == 0)
            {
                return false;
            }

            double darc = Math.Pow(line.a, 2) + Math.Pow(line.b, 2);

            perPoint.X = (Math.Pow(line.b, 2) * point.X - line.a * line.b * point.Y - line.a * line.c) / darc;
            perPoint.Y = (Math.Pow(line.a, 2) * point.Y - line.a * line.b * point.X - line.b * line.c) / darc;

            return true;
        }

        /// <summary>
        /// 计算点到线段的垂点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcPerpendicularPoint(HyPoint2D point, HyLineSeg2D seg,
            ref HyPoint2D perPoint, double ep_zero = 1e-6)
        {
            // The foot is computed on the infinite line through the segment. The result is false
            // when the foot falls off the segment, but perPoint has already been overwritten with
            // it.
            var line = MakeLine(seg.EndPoint1, seg.EndPoint2);
            if (CalcPerpendicularPoint(point, line, ref perPoint, ep_zero))
            {
                if (CheckPointOnSegment(perPoint, seg, ep_zero))
                {
                    return true;
                }

                return false;
            }

            return false;   
        }

        /// <summary>
        /// 计算空间中一个点到直线最近的投影点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcPerpendicularPoint(HyPoint3D point,
            TGLine3D line, ref HyPoint3D perPoint, double ep_zero = 1e-8)
        {
            // Converts the point to Point3D and reuses that overload. The foot is copied back only
            // on success, so perPoint keeps its old coordinates on failure.
            var tempPoint = new System.Windows.Media.Media3D.Point3D(point.X, point.Y, point.Z);
            var tempPerPoint = new System.Windows.Media.Media3D.Point3D(perPoint.X, perPoint.Y, perPoint.Z);

            if (CalcPerpendicularPoint(tempPoint, line, ref tempPerPoint, ep_zero))
            {
                perPoint.X = tempPerPoint.X;
                perPoint.Y = tempPerPoint.Y;
                perPoint.Z = tempPerPoint.Z;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 计算一点到空间线段的垂点，不垂直返回false
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcPerpendicularPoint(System.Windows.Media.Media3D.Point3D point, System.Windows.Media.Media3D.Point3D segPoint1,
            System.Windows.Media.Media3D.Point3D segPoint2, ref System.Windows.Media.Media3D.Point3D perPoint, double ep_zero = 1e-8, double ep_point = 0.001)
        {
            // Finds the foot on the infinite line first, writing it straight into perPoint, so
            // perPoint changes even when the method returns false.
            TGLine3D line = MakeLine(segPoint1, segPoint2);

            if (!CalcPerpendicularPoint(point, line, ref perPoint, ep_zero))
            {
                return false;
            }

            // Because the foot always lies on the line, testing the segment's bounding box,
            // widened by ep_point, tells whether it falls between the endpoints.
            double maxX = Math.Max(segPoint1.X, segPoint2.X);
            double minX = Math.Min(segPoint1.X, segPoint2.X);
            double maxY = Math.Max(segPoint1.Y, segPoint2.Y);
            double minY = Math.Min(segPoint1.Y, segPoint2.Y);
            double maxZ = Math.Max(segPoint1.Z, segPoint2.Z);
            double minZ = Math.Min(segPoint1.Z, segPoint2.Z);

            if (CompareValue(perPoint.X, maxX, ep_point) > 0 ||
                CompareValue(perPoint.X, minX, ep_point) < 0 ||
                CompareValue(perPoint.Y, maxY, ep_point) > 0 ||
                CompareValue(perPoint.Y, minY, ep_point) < 0 ||
                CompareValue(perPoint.Z, maxZ, ep_point) > 0 ||
                CompareValue(perPoint.Z, minZ, ep_point) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算一点到空间线段的垂点，不垂直返回false
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcPerpendicularPoint(HyPoint3D point, HyLineSeg3D seg, ref HyPoint3D perPoint,
            double ep_zero = 1e-8, double ep_point = 0.001)
        {
            // Same box test as the Point3D overload, but the foot goes into a temporary point, so
            // perPoint changes only when true is returned.
            var line = MakeLine(seg.EndPoint1, seg.EndPoint2);
            HyPoint3D calcPnt = new HyPoint3D();
            if (!CalcPerpendicularPoint(point, line, ref calcPnt, ep_zero))
            {
                return false;
            }

            double maxX = Math.Max(seg.EndPoint1.X, seg.EndPoint2.X);
            double minX = Math.Min(seg.EndPoint1.X, seg.EndPoint2.X);
            double maxY = Math.Max(seg.EndPoint1.Y, seg.EndPoint2.Y);
            double minY = Math.Min(seg.EndPoint1.Y, seg.EndPoint2.Y);
            double maxZ = Math.Max(seg.EndPoint1.Z, seg.EndPoint2.Z);
            double minZ = Math.Min(seg.EndPoint1.Z, seg.EndPoint2.Z);

            if (CompareValue(calcPnt.X, maxX, ep_point) > 0 ||
                CompareValue(calcPnt.X, minX, ep_point) < 0 ||
                CompareValue(calcPnt.Y, maxY, ep_point) > 0 ||
                CompareValue(calcPnt.Y, minY, ep_point) < 0 ||
                CompareValue(calcPnt.Z, maxZ, ep_point) > 0 ||
                CompareValue(calcPnt.Z, minZ, ep_point) < 0)
            {
                return false;
            }

            perPoint.Assign(calcPnt);
            return true;
        }

        /// <summary>
        /// 计算点与平面内截面线的位置关系，点为三维点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PointLoopPosType CalcPointLoopPos(HyPoint3D point,
            HyLoop loop, double ep_zero = 0.000001)
        {
            // The loop needs at least two edges and must be closed within 0.0001. Otherwise, and
            // when no plane can be fitted to it, the point counts as outside.
            PointLoopPosType result = PointLoopPosType.ptOutside;
            if (loop.GetEdgeList().Count < 2 || !loop.Closed(0.0001))
            {
                return result;
            }

            // The loop and the point are turned together about normal × Z until the loop lies
            // parallel to X-Y, and a 2D ray cast on X and Y then decides. The point is not
            // projected first, so its distance from the loop's plane is ignored.
            var plane = loop.GetPlane(1e-6);
            if (plane == null)
            {
                return result;
            }

            var zVector = new System.Windows.Media.Media3D.Vector3D(0, 0, 1);
            var normalVector = plane.GetNormalVector();

            var axisVector = System.Windows.Media.Media3D.Vector3D.CrossProduct(normalVector, zVector);
            double theta = System.Windows.Media.Media3D.Vector3D.AngleBetween(normalVector, zVector) / 180 * Math.PI;

            //首先将面旋转至X-Y平面
            List<HyLineSeg3D> toXYSegs = new List<HyLineSeg3D>();
            List<HyLineSeg3D> originalSegs = loop.GetEdgeList();
            // A theta of 0 or π means the loop is already horizontal and the axis is zero, so the
            // edges are copied unrotated. A failed rotation falls back to the same copies.
            if (CompareValue(theta, 0, ep_zero) == 0 || CompareValue(theta, Math.PI, ep_zero) == 0 ||
                !RotateByAxis(originalSegs, axisVector, theta, toXYSegs, ep_zero))
            {
                toXYSegs.Clear();
                foreach (HyLineSeg3D seg in originalSegs)
                {
                    HyLineSeg3D copySeg = new HyLineSeg3D(seg);
                    toXYSegs.Add(copySeg);
                }
            }

            //旋转被测判断的点
            List<HyPoint3D> pointList = new List<HyPoint3D>();
            pointList.Add(point);
            List<HyPoint3D> rotatePointList = new List<HyPoint3D>();
            HyPoint3D referencePoint;
            // The point gets the same rotation as the edges. For a horizontal loop RotateByAxis
            // rejects the zero axis, so the point also stays unrotated, matching the edges.
            if (RotateByAxis(pointList, axisVector, theta, rotatePointList, ep_zero))
            {
                referencePoint = rotatePointList[0];
            }
            else
            {
                referencePoint = point;
            }

            //得到X-Y平面的包围盒
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            // Bounding box of the rotated edges. A point outside it, beyond ep_zero, is reported
            // as outside without any ray cast.
            foreach (var seg in toXYSegs)
            {
                if (CompareValue(seg.EndPoint1.X, minX, ep_zero) < 0)
                {
                    minX = seg.EndPoint1.X;
                }

                if (CompareValue(seg.EndPoint1.X, maxX, ep_zero) > 0)
                {
                    maxX = seg.EndPoint1.X;
                }

                if (CompareValue(seg.EndPoint2.X, minX, ep_zero) < 0)
                {
                    minX = seg.EndPoint2.X;
                }

                if (CompareValue(seg.EndPoint2.X, maxX, ep_zero) > 0)
                {
                    maxX = seg.EndPoint2.X;
                }

                if (CompareValue(seg.EndPoint1.Y, minY, ep_zero) < 0)
                {
                    minY = seg.EndPoint1.Y;
                }

                if (CompareValue(seg.EndPoint1.Y, maxY, ep_zero) > 0)
                {
                    maxY = seg.EndPoint1.Y;
                }

                if (CompareValue(seg.EndPoint2.Y, minY, ep_zero) < 0)
                {
                    minY = seg.EndPoint2.Y;
                }

                if (CompareValue(seg.EndPoint2.Y, maxY, ep_zero) > 0)
                {
                    maxY = seg.EndPoint2.Y;
                }
            }

            if (CompareValue(referencePoint.X, minX, ep_zero) < 0 ||
                CompareValue(referencePoint.X, maxX, ep_zero) > 0 ||
                CompareValue(referencePoint.Y, minY, ep_zero) < 0 ||
                CompareValue(referencePoint.Y, maxY, ep_zero) > 0)
            {
                return result;
            }

            // Adds RayToSeg over every edge. A -1 means the point lies on an edge and ends the
            // test at once; otherwise an odd number of crossings means inside.
            int allResult = 0;
            int singleResult = 0;
            foreach (HyLineSeg3D seg in toXYSegs)
            {
                singleResult = RayToSeg(referencePoint, seg, ep_zero);
                allResult += singleResult;

                if (singleResult < 0)
                {
                    result = PointLoopPosType.ptOnside;
                    return result;
                }
            }

            if (allResult % 2 == 1)
            {
                result = PointLoopPosType.ptInside;
            }

            return result;
        }

        /// <summary>
        /// 判断点和平面多边形的位置关系，射线法，点为X-Y平面的二维点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PointLoopPosType CalcPointLoopPos(HyPoint2D point,
           List<HyPoint2D> loopPoints, double ep_zero = 1E-6)
        {
            PointLoopPosType result = PointLoopPosType.ptOutside;
            // Null inputs or fewer than three vertices give outside.
            if (point == null || loopPoints == null || loopPoints.Count < 3)
            {
                return result;
            }

            // Edges join consecutive points and the last point back to the first, so the ring
            // closes on its own. A closing point repeated at the end of the list only adds a
            // zero-length edge.
            List<HyLineSeg2D> loopSegList = new List<HyLineSeg2D>();
            for (int i = 0; i < loopPoints.Count; i++)
            {
                HyLineSeg2D seg = new HyLineSeg2D();
                seg.EndPoint1.AssignCoor(loopPoints[i]);
                if (i == loopPoints.Count - 1)
                {
                    seg.EndPoint2.AssignCoor(loopPoints[0]);
                }
                else
                {
                    seg.EndPoint2.AssignCoor(loopPoints[i + 1]);
                }
                loopSegList.Add(seg);
            }

            // Bounding box of the polygon. A point beyond it, by more than ep_zero, is outside
            // without any ray cast.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;

            foreach (var seg in loopSegList)
            {
                if (CompareValue(seg.EndPoint1.X, minX, ep_zero) < 0)
                {
                    minX = seg.EndPoint1.X;
                }

                if (CompareValue(seg.EndPoint1.X, maxX, ep_zero) > 0)
                {
                    maxX = seg.EndPoint1.X;
                }

                if (CompareValue(seg.EndPoint2.X, minX, ep_zero) < 0)
                {
                    minX = seg.EndPoint2.X;
                }

                if (CompareValue(seg.EndPoint2.X, maxX, ep_zero) > 0)
                {
                    maxX = seg.EndPoint2.X;
                }

                if (CompareValue(seg.EndPoint1.Y, minY, ep_zero) < 0)
                {
                    minY = seg.EndPoint1.Y;
                }

                if (CompareValue(seg.EndPoint1.Y, maxY, ep_zero) > 0)
                {
                    maxY = seg.EndPoint1.Y;
                }

                if (CompareValue(seg.EndPoint2.Y, minY, ep_zero) < 0)
                {
                    minY = seg.EndPoint2.Y;
                }

                if (CompareValue(seg.EndPoint2.Y, maxY, ep_zero) > 0)
                {
                    maxY = seg.EndPoint2.Y;
                }
            }

            if (CompareValue(point.X, minX, ep_zero) < 0 ||
                CompareValue(point.X, maxX, ep_zero) > 0 ||
                CompareValue(point.Y, minY, ep_zero) < 0 ||
                CompareValue(point.Y, maxY, ep_zero) > 0)
            {
                return result;
            }

            int number = 0;
            int segrst = 0;
            foreach (HyLineSeg2D seg in loopSegList)
            {
                // Example: for the square (0,0), (10,0), (10,10), (0,10) and the point (5,5), only
                // the left edge x = 0 crosses the leftward ray. The count is 1, which is odd, so
                // the point is inside.
                segrst = RayToSeg(point, seg, ep_zero);
                number += segrst;

                if (segrst < 0)
                {
                    result = PointLoopPosType.ptOnside;
                    return result;
                }
            }
            if (number % 2 == 1)
            {
                result = PointLoopPosType.ptInside;
            }
            return result;
        }

        /// <summary>
        /// 计算空间点在平面上的投影点，三维坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcProjected(HyPoint3D point, HyPlane plane, ref HyPoint3D proPoint, double ep_zero = 1e-6)
        {
            // Casts a line from the point along (Vi, Vj, Vk), the plane's normal components, and
            // intersects it with the plane. Example: the plane z = 5 with normal (0,0,1) and the
            // point (1,2,9) give (1,2,5). Null inputs fail; proPoint must already exist and is
            // filled in place.
            if (point == null || plane == null || proPoint == null)
            {
                return false;
            }

            TGLine3D projectedLine = new TGLine3D();
            projectedLine.SetFixedPoint(point.X, point.Y, point.Z);
            projectedLine.SetVector(plane.Vi, plane.Vj, plane.Vk);

            if (!Intersect(projectedLine, plane, ref proPoint, ep_zero))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算二维图形沿Z轴旋转的角度(顺时针为正)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcRotateAngle(List<HyPoint2D> aShapePointList,
            List<HyPoint2D> bShapePointList, out double angle)
        {
            angle = 0;
            bool calResult = true;
            return calResult;
        }

        /// <summary>
        /// 计算一个平面和一群平面的相交截面线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyPlanarFace CalcSectionalLoops(HyPlane plane,
            List<HyPlanarFace> planarFaces, double ep_zero = 1E-6, double ep_point = 0.01)
        {
            // Intersects the cutting plane with every face and pools the resulting segments, then
            // assembles closed loops from the pool with GetLoops. tempSegs is emptied before each
            // face because the face intersection appends to it.
            HyPlanarFace planarFace = new HyPlanarFace();
            List<HyLineSeg3D> segList = new List<HyLineSeg3D>();
            List<HyLineSeg3D> tempSegs = new List<HyLineSeg3D>();

            foreach (var poly in planarFaces)
            {
                tempSegs.Clear();
                if (Intersect(plane, poly, ref tempSegs, ep_zero))
                {
                    segList.AddRange(tempSegs);
                }
            }

            // GetLoops returns null for fewer than three pooled segments or when they are all
            // collinear. The face is then returned with no loops rather than null.
            List<HyLoop> loops = GetLoops(segList, ep_zero, ep_point);

            if (loops != null)
            {
                planarFace.LoopList.AddRange(loops);
            }

            return planarFace;
        }

        /// <summary>
        /// 二维向量orgEndPoint1缩进point1SILen，orgEndPoint2缩进point2SILen(用于支架图元下料使用)，向量为0或两点相同时返回FALSE
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcSegSpon_IndenPoint(HyPoint2D oriEndPoint1, HyPoint2D oriEndPoint2,
            double point1SILen, double point2SILen, ref HyPoint2D newEndPoint1, ref HyPoint2D newEndPoint2, double ep_point = 0.001)
        {
            // Each endpoint moves along the segment's own direction. A positive length pushes that
            // end away from the other end, and a negative one pulls it toward it. Example: E1
            // (0,0), E2 (3,4) and lengths 0 and 5 leave E1 unchanged and move E2 to (6,8). Null or
            // coinciding endpoints give false.
            if (oriEndPoint1 == null || oriEndPoint2 == null || CheckIsSamePoint(oriEndPoint1, oriEndPoint2, ep_point))
            {
                return false;
            }

            // AngleBetween gives the signed angle between the E2→E1 direction and +X. Adding 180
            // to negatives maps it into [0, 180], which is enough because only the non-negative
            // sine and the absolute cosine are used below. The signs come from comparing the
            // coordinates.
            Vector compareVector = new Vector((oriEndPoint1.X - oriEndPoint2.X), (oriEndPoint1.Y - oriEndPoint2.Y));
            Vector standardVector = new Vector(1, 0);
            double newAngle = Vector.AngleBetween(compareVector, standardVector);

            if (newAngle < 0)
            {
                newAngle += 180;
            }
            newAngle = newAngle / 180 * Math.PI;

            // On each axis, the end with the larger coordinate moves further in the positive
            // direction and the other end moves the opposite way. An axis whose two coordinates
            // match within ep_point is copied unchanged, so a near-vertical segment keeps its X
            // exactly.
            int compareValueX = CompareValue(oriEndPoint1.X, oriEndPoint2.X, ep_point);
            int compareValueY = CompareValue(oriEndPoint1.Y, oriEndPoint2.Y, ep_point);

            if (compareValueY > 0)
            {
                newEndPoint1.Y = oriEndPoint1.Y + point1SILen * Math.Sin(newAngle);
                newEndPoint2.Y = oriEndPoint2.Y - point2SILen * Math.Sin(newAngle);
            }
            else if (compareValueY < 0)
            {
                newEndPoint1.Y = oriEndPoint1.Y - point1SILen * Math.Sin(newAngle);
                newEndPoint2.Y = oriEndPoint2.Y + point2SILen * Math.Sin(newAngle);
            }
            else
            {
                newEndPoint1.Y = oriEndPoint1.Y;
                newEndPoint2.Y = oriEndPoint2.Y;
            }

            if (compareValueX > 0)
            {
                newEndPoint1.X = oriEndPoint1.X + point1SILen * Math.Abs(Math.Cos(newAngle));
                newEndPoint2.X = oriEndPoint2.X - point2SILen * Math.Abs(Math.Cos(newAngle));
            }
            else if (compareValueX < 0)
            {
                newEndPoint1.X = oriEndPoint1.X - point1SILen * Math.Abs(Math.Cos(newAngle));
                newEndPoint2.X = oriEndPoint2.X + point2SILen * Math.Abs(Math.Cos(newAngle));
            }
            else
            {
                newEndPoint1.X = oriEndPoint1.X;
                newEndPoint2.X = oriEndPoint2.X;
            }
            return true;
        }

        /// <summary>
        /// 构件空间点缩进 point1SILen是delt, 点1在点2之上（Z大）；
        /// point2SILen是delt, 点2在点1之上（Z大）；为0不缩进
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CalcSegSpon_IndenPoint(HyPoint3D oriEndPoint1, HyPoint3D oriEndPoint2,
            double point1SILen, double point2SILen, ref HyPoint3D newEndPoint1, ref HyPoint3D newEndPoint2,
            double ep_point = 1e-3, double ep_angle = 1e-5)
        {
            // Splits the move into a horizontal part and a vertical part. The horizontal part runs
            // through the 2D overload on the XY projection, with the lengths scaled by the cosine
            // of the slope. The vertical part is scaled by the sine, so each end moves by its full
            // length along the 3D direction.
            if (oriEndPoint1 == null || oriEndPoint2 == null || CheckIsSamePoint(oriEndPoint1, oriEndPoint2, ep_point))
            {
                return false;
            }

            var line = MakeLine(oriEndPoint1, oriEndPoint2);
            // A plane whose normal is +Z, used only to measure the slope: CalcAngle(line, plane)
            // then gives the segment's angle to the horizontal, 0 for flat and 90 for vertical.
            HyPlane vertPlane = new HyPlane();
            vertPlane.Vi = 0;
            vertPlane.Vj = 0;
            vertPlane.Vk = 1;
            double newAngle = CalcAngle(line, vertPlane);
            double radianAngle = newAngle / 180 * Math.PI;

            // A vertical segment has no XY direction, so X and Y are copied and only Z moves. This
            // also keeps the 2D overload from seeing two coinciding projections, which it would
            // reject.
            if (CompareValue(newAngle, 90, ep_angle) == 0)
            {
                newEndPoint1.Assign(oriEndPoint1);
                newEndPoint2.Assign(oriEndPoint2);
            }
            else
            {
                // Horizontal share of each length. Example: a 30° slope and a length of 2 give
                // 2·cos 30° ≈ 1.732 in XY and 2·sin 30° = 1 in Z.
                double deltX1 = point1SILen * Math.Cos(radianAngle);
                double deltX2 = point2SILen * Math.Cos(radianAngle);
                HyPoint2D resultPoint1 = new HyPoint2D();
                HyPoint2D resultPoint2 = new HyPoint2D();
                HyPoint2D ori1 = new HyPoint2D(oriEndPoint1.X, oriEndPoint1.Y);
                HyPoint2D ori2 = new HyPoint2D(oriEndPoint2.X, oriEndPoint2.Y);

                if (CalcSegSpon_IndenPoint(ori1, ori2, deltX1, deltX2, ref resultPoint1, ref resultPoint2, ep_point))
                {
                    newEndPoint1.X = resultPoint1.X;
                    newEndPoint1.Y = resultPoint1.Y;
                    newEndPoint2.X = resultPoint2.X;
                    newEndPoint2.Y = resultPoint2.Y;
                }
                else
                {
                    return false;
                }
            }

            // Z follows the same sign rule as the 2D overload: the higher end moves up and the
            // lower end moves down. Example: for a vertical segment with E1 (0,0,10), E2 (0,0,0)
            // and lengths 2 and 3, the new Z values are 12 and -3.
            int deltY = CompareValue(oriEndPoint1.Z, oriEndPoint2.Z, ep_point);

            if (deltY > 0)
            {
                newEndPoint1.Z = oriEndPoint1.Z + point1SILen * Math.Sin(radianAngle);
                newEndPoint2.Z = oriEndPoint2.Z - point2SILen * Math.Sin(radianAngle);
            }
            else if (deltY < 0)
            {
                newEndPoint1.Z = oriEndPoint1.Z - point1SILen * Math.Sin(radianAngle);
                newEndPoint2.Z = oriEndPoint2.Z + point2SILen * Math.Sin(radianAngle);
            }
            else
            {
                newEndPoint1.Z = oriEndPoint1.Z;
                newEndPoint2.Z = oriEndPoint2.Z;
            }

            return true;
        }

        /// <summary>
        /// 用向量夹角的公式计算二维向量的弧度(0-2Pi)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double CalcTwoVectorRadian(double v1x, double v1y, double v2x, double v2y)
        {
            // If either vector has zero length, the angle is undefined and 0 is returned.
            double d1 = Math.Sqrt(v1x * v1x + v1y * v1y);
            double d2 = Math.Sqrt(v2x * v2x + v2y * v2y);

            if (d1 == 0 || d2 == 0)
            {
                return 0;
            }

            // dj is the 2D cross product and dsj the dot product, so dr is the negated sine and
            // dsjd the cosine of the angle from v1 to v2. The result therefore runs clockwise with
            // Y up. Example: from (1,0), the vector (0,-1) gives π/2 and (0,1) gives 3π/2.
            double dj = v1x * v2y - v2x * v1y;
            double dsj = v1x * v2x + v1y * v2y;
            double dr = -dj / (d1 * d2);
            double dsjd = dsj / (d1 * d2);
            double af;

            // The clamp keeps Asin within its domain when rounding pushes the ratio slightly past
            // ±1; Math.Asin returns NaN outside [-1, 1].
            if (dr >= 1)
            {
                af = Math.PI / 2;
            }
            else if (dr <= -1)
            {
                af = -Math.PI / 2;
            }
            else
            {
                af = Math.Asin(dr);
            }

            // Asin only covers [-π/2, π/2]. A negative cosine puts the angle on the far side, so
            // it is mirrored as π - af; otherwise a negative af is wrapped by adding 2π, giving
            // [0, 2π). Example: from (1,0) to (-1,1), af = -π/4 and the cosine is negative, so the
            // result is 5π/4.
            if (dsjd < 0)
            {
                af = Math.PI - af;
            }
            else if (af < 0)
            {
                af = 2 * Math.PI + af;
            }
            return af;
        }

        /// <summary>
        /// 判断两根线段是否垂直
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckApeak(HyLineSeg2D lineSeg1, HyLineSeg2D lineSeg2, double epsilon = 1E-6)
        {
            // Both angles come folded into [0, 180], so their difference is also in [0, 180], and
            // perpendicular lines differ by 90. Example: segments at 10° and 100° give 90, which
            // is perpendicular. epsilon is in degrees.
            double angA = CalcHlAngle(lineSeg1);
            double angB = CalcHlAngle(lineSeg2);

            double angC = Math.Abs(angA - angB);

            return SameValue(angC, 90, epsilon) || SameValue(angC - 180, 90, epsilon);
        }

        /// <summary>
        /// 判断两空间向量是否垂直
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckApeak(System.Windows.Media.Media3D.Vector3D vectorA,
            System.Windows.Media.Media3D.Vector3D vectorB, double accuracy = 0.001)
        {
            // Compares the raw dot product with 0, so the tolerance scales with the vectors'
            // lengths. Example: two vectors of length 100 at 89.99° have a dot product of about
            // 1.75, far outside the default 0.001.
            if (CompareValue(System.Windows.Media.Media3D.Vector3D.DotProduct(vectorA, vectorB), 0, accuracy) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断两条空间线是否共线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckCollinear(TGLine3D lineA, TGLine3D lineB, double eplison = 0.001)
        {
            // Two lines coincide when their directions are parallel and line A's fixed point (x,
            // y, z) lies on line B. eplison is the angle tolerance in degrees for CheckParallel
            // and the direction-component tolerance for CheckPointOnLine, which keeps its default
            // point tolerance.
            return (CheckParallel(lineA, lineB, eplison) &&
                CheckPointOnLine(new HyPoint3D(lineA.x, lineA.y, lineA.z), lineB, eplison));
        }

        /// <summary>
        /// 判断三个点是否共线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckCollinear(HyPoint3D pointP, HyPoint3D pointQ, HyPoint3D pointS, double ep_zero = 1e-6)
        {
            // The points are collinear when the cross product of PQ and PS has a length within
            // ep_zero of 0. That length is twice the triangle's area, so the test depends on
            // scale: with PQ and PS about 1000 long, a 0.001 offset already gives about 1.
            // Coinciding points always count as collinear.
            System.Windows.Media.Media3D.Vector3D v1 = new System.Windows.Media.Media3D.Vector3D(
                pointQ.X - pointP.X, pointQ.Y - pointP.Y, pointQ.Z - pointP.Z);
            System.Windows.Media.Media3D.Vector3D v2 = new System.Windows.Media.Media3D.Vector3D(
                pointS.X - pointP.X, pointS.Y - pointP.Y, pointS.Z - pointP.Z);

            System.Windows.Media.Media3D.Vector3D v3 =
                System.Windows.Media.Media3D.Vector3D.CrossProduct(v2, v1);

            if (CompareValue(v3.Length, 0, ep_zero) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断三个点是否共线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckCollinear(HyPoint2D pointP, HyPoint2D pointQ, HyPoint2D pointS, double ep_zero = 1e-6)
        {
            // Same test in 2D, using the scalar cross product. Any two coinciding points also
            // count as collinear.
            Vector v1 = new Vector(pointQ.X - pointP.X, pointQ.Y - pointP.Y);
            Vector v2 = new Vector(pointS.X - pointP.X, pointS.Y - pointP.Y);
            if (CompareValue(Math.Abs(Vector.CrossProduct(v2, v1)), 0, ep_zero) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// XY方向判断点吻合
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsSamePoint(HyPoint2D pointA, HyPoint2D pointB, double eplison = 0.001)
        {
            // X and Y are compared separately, which accepts a square window of half-width eplison
            // rather than a circle.
            return CheckIsSamePoint(pointA.X, pointA.Y, pointB.X, pointB.Y, eplison);
        }

        /// <summary>
        /// 判断空间两点是否重合
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsSamePoint(HyPoint3D pointA, HyPoint3D pointB, double ep_point = 0.001)
        {
            // Uses the Euclidean distance against ep_point, compared with a tolerance of
            // ep_point/10, so distances up to 1.1·ep_point count as the same point. Example: with
            // ep_point 0.001, any distance up to 0.0011 passes. A null on either side is never the
            // same point.
            bool isOk = false;
            if (pointA == null || pointB == null)
            {
                return false;
            }
            if (CompareValue(Distance(pointA, pointB), ep_point, ep_point / 10) <= 0)
            {
                isOk = true;
            }
            return isOk;
        }

        /// <summary>
        /// 判断三维点是否相等
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsSamePoint(System.Windows.Media.Media3D.Point3D pointA, System.Windows.Media.Media3D.Point3D pointB, double eplison = 0.001)
        {
            // Per-axis box test like the 2D overload, with Z added.
            if (CompareValue(pointA.X, pointB.X, eplison) == 0 &&
                CompareValue(pointA.Y, pointB.Y, eplison) == 0 &&
                CompareValue(pointA.Z, pointB.Z, eplison) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据坐标值判断两点是否相等
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsSamePoint(double x1, double y1, double x2, double y2, double eplison = 0.001)
        {
            // Inclusive on both axes: a difference exactly equal to eplison still counts as the
            // same point.
            bool isOk = false;
            double lx = x1 - x2;
            double ly = y1 - y2;
            if ((Math.Abs(lx)).CompareTo(eplison) <= 0)
            {
                if ((Math.Abs(ly)).CompareTo(eplison) <= 0)
                {
                    isOk = true;
                }
            }
            return isOk;
        }

        /// <summary>
        /// 判断两条空间线是否平行
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckParallel(TGLine3D lineA, TGLine3D lineB, double eplison = 0.001)
        {
            // Vector3D.AngleBetween is unsigned, so parallel means about 0 or about 180 and
            // opposite directions count as parallel. eplison is in degrees here.
            System.Windows.Media.Media3D.Vector3D vectorA = new System.Windows.Media.Media3D.Vector3D(lineA.l, lineA.m, lineA.n);
            System.Windows.Media.Media3D.Vector3D vectorB = new System.Windows.Media.Media3D.Vector3D(lineB.l, lineB.m, lineB.n);
            double angle = Math.Abs(System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorA, vectorB));

            if (CompareValue(angle, 0, eplison) == 0 || CompareValue(angle, 180, eplison) == 0 || CompareValue(angle, 360, eplison) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断两条空间线段是否平行
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckParallel(HyLineSeg3D segA, HyLineSeg3D segB, double eplison = 0.001)
        {
            // Each segment becomes a line from EndPoint1 to EndPoint2, and the line test decides.
            // Null segments are never parallel.
            if (segA == null || segB == null)
            {
                return false;
            }

            TGLine3D lineA = MakeLine(segA.EndPoint1, segA.EndPoint2);
            TGLine3D lineB = MakeLine(segB.EndPoint1, segB.EndPoint2);

            return CheckParallel(lineA, lineB, eplison);
        }

        /// <summary>
        /// 判断两条二维线段是否平行
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckParallel(HyLineSeg2D segA, HyLineSeg2D segB, double eplison = 0.001)
        {
            if (segA == null || segB == null)
            {
                return false;
            }

            // CalcHlAngle folds directions into [0, 180], so a horizontal line can read 0 or 180,
            // and the second test catches that pair. Example: angles 0.0 and 180.0 differ by 180,
            // so the segments count as parallel.
            double angA = CalcHlAngle(segA);
            double angB = CalcHlAngle(segB);

            return SameValue(angA, angB, eplison) || SameValue(Math.Abs(angA - angB), 180, eplison);
        }

        /// <summary>
        /// 判断两条向量是否平行
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckParallel(System.Windows.Media.Media3D.Vector3D vectorA, System.Windows.Media.Media3D.Vector3D vectorB, double eplison = 0.001)
        {
            // Same angle rule as the line overload: about 0 or about 180 degrees, within eplison
            // degrees.
            double angle = Math.Abs(System.Windows.Media.Media3D.Vector3D.AngleBetween(vectorA, vectorB));

            if (CompareValue(angle, 0, eplison) == 0 || CompareValue(angle, 180, eplison) == 0 || CompareValue(angle, 360, eplison) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断空间点是否落在指定空间线上
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckPointOnLine(System.Windows.Media.Media3D.Point3D point,
            TGLine3D line, double ep_zero = 1e-8, double ep_point = 0.001)
        {
            double distCompare;

            // The point's parameter t along the line comes from the first direction component that
            // is not near 0. The point at that t is then rebuilt and compared on every axis within
            // ep_point. Example: a line through the origin with direction (2,0,0) and the point
            // (4, 0.0005, 0) give t = 2 and the rebuilt point (4,0,0); Y differs by 0.0005, within
            // 0.001, so the point is on the line.
            if (CompareValue(line.l, 0, ep_zero) != 0)
            {
                distCompare = (point.X - line.x) / line.l;
            }
            else if (CompareValue(line.m, 0, ep_zero) != 0)
            {
                distCompare = (point.Y - line.y) / line.m;
            }
            else if (CompareValue(line.n, 0, ep_zero) != 0)
            {
                distCompare = (point.Z - line.z) / line.n;
            }
            else
            {
                return false;
            }

            double compareValueX = line.l * distCompare + line.x;
            double compareValueY = line.m * distCompare + line.y;
            double compareValueZ = line.n * distCompare + line.z;

            if (CompareValue(compareValueX, point.X, ep_point) != 0 ||
                CompareValue(compareValueY, point.Y, ep_point) != 0 ||
                CompareValue(compareValueZ, point.Z, ep_point) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断空间点是否落在指定空间线上
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckPointOnLine(HyPoint3D point,
            TGLine3D line, double ep_zero = 1e-8, double ep_point = 0.001)
        {
            if (point == null)
            {
                return false;
            }

            return CheckPointOnLine(new System.Windows.Media.Media3D.Point3D(point.X, point.Y, point.Z), line, ep_zero, ep_point);
        }

        /// <summary>
        /// 判断点是否在线上
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckPointOnLine(HyPoint2D point, TGLine2D line, double ep_zero = 1e-8)
        {
            // Compares the perpendicular distance with ep_zero, so the default demands a nearly
            // exact hit (1e-8). For a degenerate line (a = b = 0), Distance returns 0, so every
            // point counts as on it.
            return CompareValue(Distance(point, line, ep_zero), 0, ep_zero) == 0;
        }

        /// <summary>
        /// 判断点是否在线段上
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckPointOnSegment(HyPoint2D point, HyLineSeg2D lineseg,
            double eplisonZero = 1E-8, double eplisonP = 0.001)
        {
            bool result = false;

            // First a bounding-box test with the box widened by eplisonP, then a collinearity
            // test. Together they accept points near the segment and between its ends.
            double maxX = Math.Max(lineseg.EndPoint1.X, lineseg.EndPoint2.X);
            double minX = Math.Min(lineseg.EndPoint1.X, lineseg.EndPoint2.X);
            double maxY = Math.Max(lineseg.EndPoint1.Y, lineseg.EndPoint2.Y);
            double minY = Math.Min(lineseg.EndPoint1.Y, lineseg.EndPoint2.Y);

            if (CompareValue(point.X, minX, eplisonP) >= 0 &&
                CompareValue(point.X, maxX, eplisonP) <= 0 &&
                CompareValue(point.Y, minY, eplisonP) >= 0 &&
                CompareValue(point.Y, maxY, eplisonP) <= 0)
            {
                HyPoint2D v1 = new HyPoint2D(
                    lineseg.EndPoint1.X - lineseg.EndPoint2.X, lineseg.EndPoint1.Y - lineseg.EndPoint2.Y);
                HyPoint2D v2 = new HyPoint2D(
                    lineseg.EndPoint1.X - point.X, lineseg.EndPoint1.Y - point.Y);

                // The cross product of (E1 - E2) and (E1 - point) is compared with eplisonZero
                // using a fixed 0.01 tolerance. Being unnormalised, it equals segment length times
                // the point's offset from the line. Example: a 10-unit segment with a point 0.0005
                // off the line gives 0.005, which is accepted.
                if (CompareValue((v1.X * v2.Y - v2.X * v1.Y), eplisonZero, 1E-2) == 0)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 空间判断点是否在空间线段上
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckPointOnSegment(HyPoint3D point, HyLineSeg3D lineseg,
            double eplisonZero = 1E-8, double eplisonP = 0.001)
        {
            // Same box-then-collinearity shape in 3D. The collinearity test differs from the 2D
            // overload, as described below.
            bool result = false;
            double maxX = Math.Max(lineseg.EndPoint1.X, lineseg.EndPoint2.X);
            double minX = Math.Min(lineseg.EndPoint1.X, lineseg.EndPoint2.X);
            double maxY = Math.Max(lineseg.EndPoint1.Y, lineseg.EndPoint2.Y);
            double minY = Math.Min(lineseg.EndPoint1.Y, lineseg.EndPoint2.Y);
            double maxZ = Math.Max(lineseg.EndPoint1.Z, lineseg.EndPoint2.Z);
            double minZ = Math.Min(lineseg.EndPoint1.Z, lineseg.EndPoint2.Z);

            if (CompareValue(point.X, minX, eplisonP) >= 0 &&
                CompareValue(point.X, maxX, eplisonP) <= 0 &&
                CompareValue(point.Y, minY, eplisonP) >= 0 &&
                CompareValue(point.Y, maxY, eplisonP) <= 0 &&
                CompareValue(point.Z, minZ, eplisonP) >= 0 &&
                CompareValue(point.Z, maxZ, eplisonP) <= 0)
            {
                System.Windows.Media.Media3D.Vector3D v1 = new System.Windows.Media.Media3D.Vector3D(
                    lineseg.EndPoint1.X - point.X, lineseg.EndPoint1.Y - point.Y, lineseg.EndPoint1.Z - point.Z);
                System.Windows.Media.Media3D.Vector3D v2 = new System.Windows.Media.Media3D.Vector3D(
                    lineseg.EndPoint2.X - point.X, lineseg.EndPoint2.Y - point.Y, lineseg.EndPoint2.Z - point.Z);

                // The cross product of the vectors from the point to each endpoint must have a
                // length within eplisonZero of 0. With the default 1e-8 this is far stricter than
                // the 2D overload's fixed 0.01 window.
                if (CompareValue(System.Windows.Media.Media3D.Vector3D.CrossProduct(v1, v2).Length, 0, eplisonZero) == 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 比较两个值，大返回1，差不多返回0，小返回-1
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int CompareValue(this double valueA, double valueB, double eplison = 0.01)
        {
            // Returns 0 when |A - B| ≤ eplison and otherwise the sign of A - B. It is declared as
            // an extension on double, so a.CompareValue(b) also works. Example: 1.004 against 1.0
            // with 0.01 gives 0, and 1.02 gives 1. A NaN input gives 0, because double.CompareTo
            // ranks NaN below every number.
            int isOk = 0;
            double temp = (valueA - valueB);
            if ((Math.Abs(temp)).CompareTo(eplison) > 0)
            {
                // Once |temp| > eplison, temp is either above eplison or below -eplison, so
                // comparing with eplison rather than 0 still gives the correct sign.
                if (temp.CompareTo(eplison) > 0)
                {
                    isOk = 1;
                }
                else
                {
                    isOk = -1;
                }
            }
            return isOk;
        }

        /// <summary>
        /// 二维向量夹角的余弦值
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Cosine(HyLineSeg2D l1, HyLineSeg2D l2)
        {
            // Dot product of the two EndPoint1→EndPoint2 directions divided by the product of
            // their lengths, giving the cosine in [-1, 1]. A zero-length segment makes the divisor
            // 0, and the double division then gives NaN or infinity.
            return ((l1.EndPoint2.X - l1.EndPoint1.X) * (l2.EndPoint2.X - l2.EndPoint1.X) +
                    (l1.EndPoint2.Y - l1.EndPoint1.Y) * (l2.EndPoint2.Y - l2.EndPoint1.Y))
                    / (Distance(l1.EndPoint2, l1.EndPoint1) * Distance(l2.EndPoint2, l2.EndPoint1));
        }

        /// <summary>
        /// 设定一个点序列，在这个点序列中如果有多个自然顺序相邻的点共线，只保留端点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DelNeighbCollinearPoints(List<HyPoint2D> oriPointList,
            List<HyPoint2D> resultList, double ep_zero = 1e-6)
        {
            // Null lists leave everything untouched.
            if (oriPointList == null || resultList == null)
            {
                return;
            }

            HyPoint2D p1 = null;
            HyPoint2D p2 = null;
            // resultList is appended to, not cleared, and every removal below acts on resultList;
            // oriPointList itself is never changed.
            resultList.AddRange(oriPointList);

            // Walks backward with a three-point window: p1 and p2 are the two most recently kept
            // points and resultList[i] is the next one. When the three are collinear, the middle
            // point p2 is removed. Removing an entry above index i does not shift index i, so the
            // backward loop stays valid.
            for (int i = resultList.Count - 1; i > -1; i--)
            {
                if (p1 == null)
                {
                    p1 = resultList[i];
                    continue;
                }
                else if (p2 == null)
                {
                    p2 = resultList[i];
                    continue;
                }
                else
                {
                    if (CheckCollinear(p1, p2, resultList[i], ep_zero))
                    {
                        resultList.Remove(p2);
                    }
                    else
                    {
                        p1 = p2;
                    }
                    p2 = resultList[i];
                }
            }

            // A second short pass over the last two entries reuses the p1 and p2 left by the first
            // pass, which end near the start of the list. The window thus wraps from the list's
            // start back to its end, treating the points as a ring.
            if (resultList.Count > 2)
            {
                for (int i = resultList.Count - 1; i >= resultList.Count - 2; i--)
                {
                    if (CheckCollinear(p1, p2, resultList[i], ep_zero))
                    {
                        resultList.Remove(p2);
                    }
                    else
                    {
                        p1 = p2;
                    }
                    p2 = resultList[i];
                }
            }
        }

        /// <summary>
        /// 按照列表的顺序使相邻连续共线的点合并为相依连续共线点的两个端点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DelNeighbCollinearPoints(List<HyPoint3D> pointList, double ep_zero = 1e-6)
        {
            // Works in place with the same backward three-point window as the 2D overload, so
            // pointList itself loses the middle points of collinear runs.
            if (pointList == null)
            {
                return;
            }

            HyPoint3D p1 = null;
            HyPoint3D p2 = null;

            for (int i = pointList.Count - 1; i > -1; i--)
            {
                if (p1 == null)
                {
                    p1 = pointList[i];
                    continue;
                }
                else if (p2 == null)
                {
                    p2 = pointList[i];
                    continue;
                }
                else
                {
                    if (CheckCollinear(p1, p2, pointList[i], ep_zero))
                    {
                        pointList.Remove(p2);
                    }
                    else
                    {
                        p1 = p2;
                    }
                    // The current point is the next window's middle point.
                    p2 = pointList[i];
                }
            }

            // Ring closing: when the last point is collinear with the point before it and the
            // first point, the last point is dropped. Lists of two or fewer points are left as
            // they are.
            if (pointList.Count > 2)
            {
                if (CheckCollinear(pointList[pointList.Count - 1], pointList[pointList.Count - 2], pointList[0], ep_zero))
                {
                    pointList.RemoveAt(pointList.Count - 1);
                }
            }
        }

        /// <summary>
        /// 删除连续重复点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DelRepeatedPoints(List<HyPoint2D> pointList, double ep_dist = 0.0001)
        {
            if (pointList != null && pointList.Count > 0)
            {
                // Sorts with HyPoint2D's own ordering so points that compare alike become
                // neighbours, then walks backward and drops each point within ep_dist of the one
                // before it. The list order changes even when nothing is removed.
                pointList.Sort();

                for (int i = pointList.Count - 1; i > 0; i--)
                {
                    HyPoint2D p1 = pointList[i];
                    HyPoint2D p2 = pointList[i - 1];

                    double dist = 0;

                    try
                    {
                        dist = Distance(p1, p2);
                    }
                    catch (Exception)
                    {
                        pointList.Remove(p1);
                    }
                    

                    // Of each close pair, the later point is dropped, which leaves the indexes
                    // below i as they were.
                    if (CompareValue(dist, 0, ep_dist) == 0)
                    {
                        pointList.Remove(p1);
                    }
                }
            }
        }

        /// <summary>
        /// 根据两个点的X，Y值计算距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        /// <summary>
        /// 计算二维点的距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint2D point1, HyPoint2D point2)
        {
            // A null on either side gives 0, the same as coinciding points.
            if (point1 == null || point2 == null)
            {
                return 0;
            }
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }

        /// <summary>
        /// 计算两个空间点距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(System.Windows.Media.Media3D.Point3D point1, System.Windows.Media.Media3D.Point3D point2)
        {
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2) + Math.Pow(point1.Z - point2.Z, 2));
        }

        /// <summary>
        /// 计算两个空间点距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint3D point1, HyPoint3D point2)
        {
            // Both points must be non-null.
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2) + Math.Pow(point1.Z - point2.Z, 2));
        }

        /// <summary>
        /// 计算点到线的距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint2D point, TGLine2D line, double ep_zero = 1E-8)
        {
            // Perpendicular distance |a·x + b·y + c| / √(a² + b²) for a line in a·x + b·y + c = 0
            // form. Example: MakeLine((0,0), (1,0)) gives a = 0, b = -1, c = 0, and the point
            // (3,2) is 2 away. A degenerate line (a and b near 0) returns 0.
            double dLna = Math.Sqrt(Math.Pow(line.a, 2) + Math.Pow(line.b, 2));
            if (CompareValue(dLna, 0, ep_zero) == 0)
            {
                return 0;
            }

            return Math.Abs(point.X * line.a + point.Y * line.b + line.c) / dLna;
        }

        /// <summary>
        /// 空间点到空间面距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint3D point, HyPlane plane, double ep_zero = 1e-8)
        {
            // Null inputs and a zero normal both give 0.
            if (point == null || plane == null)
            {
                return 0;
            }

            if (CompareValue(plane.GetNormalVector().Length, 0, ep_zero) == 0)
            {
                return 0;
            }

            // d is chosen so the plane's stored point satisfies Vi·x + Vj·y + Vk·z + d = 0. The
            // usual |n·p + d| / |n| formula then gives the distance, so the normal need not be
            // unit length.
            double d = -(plane.Vi * plane.Point.X + plane.Vj * plane.Point.Y + plane.Vk * plane.Point.Z);
            return Math.Abs(plane.Vi * point.X + plane.Vj * point.Y + plane.Vk * point.Z + d) / Math.Sqrt(Math.Pow(plane.Vi, 2) + Math.Pow(plane.Vj, 2) + Math.Pow(plane.Vk, 2));
        }

        /// <summary>
        /// 空间点到空间线段的最短距离实用函数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint3D point, HyLineSeg3D seg, ref HyPoint3D nearestPoint,
            double ep_zero = 1e-6, double ep_point = 0.0001)
        {
            HyPoint3D perPoint = new HyPoint3D();

            // Uses the foot of the perpendicular when it falls within the segment's box, widened
            // by ep_point; otherwise the nearer endpoint is used. nearestPoint must already exist,
            // because it receives coordinates through Assign.
            if (CalcPerpendicularPoint(point, seg, ref perPoint, ep_zero, ep_point))
            {
                nearestPoint.Assign(perPoint);
                return Distance(point, nearestPoint);
            }

            double dl = Distance(point, seg.EndPoint1);
            double dr = Distance(point, seg.EndPoint2);

            // If the two endpoint distances tie within ep_zero, EndPoint2 is chosen.
            if (CompareValue(dl, dr, ep_zero) < 0)
            {
                nearestPoint.Assign(seg.EndPoint1);
                return dl;
            }

            nearestPoint.Assign(seg.EndPoint2);
            return dr;
        }

        /// <summary>
        /// 计算二维点到线段的最短距离，包含点到垂点的距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint2D point, HyLineSeg2D seg, ref HyPoint2D nearestPoint,
            double ep_zero = 1e-6, double ep_point = 0.0001)
        {
            HyPoint2D perPoint = new HyPoint2D();
            // Off the segment, the nearer endpoint wins, and EndPoint2 is taken on a tie within
            // ep_zero, as in the 3D overload.
            if (CalcPerpendicularPoint(point, MakeLine(seg.EndPoint1, seg.EndPoint2), ref perPoint, ep_zero))
            {
                if (CheckPointOnSegment(perPoint, seg, ep_zero))
                {
                    nearestPoint.Assign(perPoint);
                    return Distance(point, nearestPoint);
                }

                double dl = Distance(point, seg.EndPoint1);
                double dr = Distance(point, seg.EndPoint2);

                if (CompareValue(dl, dr, ep_zero) < 0)
                {
                    nearestPoint.Assign(seg.EndPoint1);
                    return dl;
                }

                nearestPoint.Assign(seg.EndPoint2);
                return dr;
            }

            // Reached only when CalcPerpendicularPoint fails; nearestPoint is then left unchanged.
            return double.MaxValue;
        }

        /// <summary>
        /// 计算三维点到直线的最短距离，包含点到垂点的距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Distance(HyPoint3D point, TGLine3D line, ref HyPoint3D perPoint, double ep_zero = 1e-6)
        {
            // Returns 0 both when the point is on the line and when no foot can be computed (zero
            // direction), so a result of 0 does not by itself mean the point is on the line.
            double nearestDist = 0;

            if (CalcPerpendicularPoint(point, line, ref perPoint, ep_zero))
            {
                nearestDist = Distance(point, perPoint);
            }
            return nearestDist;
        }

        /// <summary>
        /// 向量点积
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double DotMultiply(HyPoint2D p1, HyPoint2D p2, HyPoint2D p0)
        {
            // Dot product of p1 - p0 and p2 - p0: positive when the angle at p0 is acute, 0 at a
            // right angle and negative when it is obtuse.
            return ((p1.X - p0.X) * (p2.X - p0.X) + (p1.Y - p0.Y) * (p2.Y - p0.Y));
        }

        /// <summary>
        /// 比较字符串是否相等，可选择忽略大小写
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Equal(string strA, string strB, bool ignoreCase = true)
        {
            // Null and empty count as equal to each other. When only one side is non-empty, Equals
            // is called on that side, so no method is ever called on a null string. The comparison
            // is ordinal, and case-insensitive by default.
            if (string.IsNullOrEmpty(strA) && string.IsNullOrEmpty(strB))
            {
                return true;
            }
            else if (!string.IsNullOrEmpty(strA))
            {
                if (ignoreCase)
                {
                    return strA.Equals(strB, System.StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    return strA.Equals(strB);
                }
            }
            else
            {
                if (ignoreCase)
                {
                    return strB.Equals(strA, System.StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    return strB.Equals(strA);
                }
            }
        }

        /// <summary>
        /// 固定一个点，缩放另一点到指定距离，只在指定点的方向有效
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyPoint3D FixedPointZoomByLen(HyPoint3D fixedPoint, HyPoint3D zoomPoint, double realLen)
        {
            // Null inputs give null.
            if (fixedPoint == null || zoomPoint == null)
            {
                return null;
            }
            HyPoint3D resultPoint = new HyPoint3D(zoomPoint.X, zoomPoint.Y, zoomPoint.Z);
            double delt = Distance(fixedPoint, zoomPoint);
            // The difference between the wanted and the current distance is passed as the move at
            // the zoom end: positive pushes zoomPoint outward and negative pulls it in. Example:
            // fixed (0,0,0), zoom (3,4,0) and realLen 10 give a move of 5 and the result (6,8,0).
            // Coinciding points make the move fail, and null is returned.
            double newSIDelt = realLen - delt;
            HyPoint3D oriPoint1 = new HyPoint3D();
            HyPoint3D oriPoint2 = new HyPoint3D();
            if (CalcSegSpon_IndenPoint(fixedPoint, zoomPoint, 0, newSIDelt, ref oriPoint1, ref oriPoint2, 0.001, 0.00001))
            {
                resultPoint.Assign(oriPoint2);
                resultPoint.Index = zoomPoint.Index;
            }
            else
            {
                return null;
            }
            return resultPoint;
        }

        /// <summary>
        /// 二维线段按指定宽度向两侧扩展，计算形成的矩形四个角点坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> GetFourPoints(double x1, double y1, double x2, double y2, double lineWidth)
        {
            // SinCosA gives the direction from point 2 to point 1, and the offset (halfWidth·sinA,
            // -halfWidth·cosA) is perpendicular to it. Example: (0,0) to (10,0) with width 2 gives
            // sinA 0 and cosA -1, so the corners come out in ring order: (0,1), (0,-1), (10,-1),
            // (10,1).
            double halfWidth = lineWidth / 2.0;
            double sinA, cosA;
            SinCosA(x1, y1, x2, y2, out sinA, out cosA);

            List<HyPoint2D> tempPoints = new List<HyPoint2D>(4);

            double resultXDelt = halfWidth * sinA;
            double resultYDelt = halfWidth * cosA;

            HyPoint2D p1 = new HyPoint2D(x1 + resultXDelt, y1 - resultYDelt);
            tempPoints.Add(p1);
            HyPoint2D p2 = new HyPoint2D(x1 - resultXDelt, y1 + resultYDelt);
            tempPoints.Add(p2);
            HyPoint2D p3 = new HyPoint2D(x2 - resultXDelt, y2 + resultYDelt);
            tempPoints.Add(p3);
            HyPoint2D p4 = new HyPoint2D(x2 + resultXDelt, y2 - resultYDelt);
            tempPoints.Add(p4);

            return tempPoints;
        }

        /// <summary>
        /// 提取拐点的方法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> GetInflectionPoints(List<HyPoint2D> pointList)
        {
            // The result holds new HyPoint2D objects built from the points left after removing the
            // middle points of collinear runs; the input list is not changed. A null list or one
            // with fewer than three points gives an empty list.
            List<HyPoint2D> infPointList = new List<HyPoint2D>();
            if (pointList != null)
            {
                if (pointList.Count > 2)
                {
                    List<HyPoint2D> delSameResult = new List<HyPoint2D>();
                    DelNeighbCollinearPoints(pointList, delSameResult);

                    if (infPointList.Count == 0)
                    {
                        for (int i = 0; i < delSameResult.Count; i++)
                        {
                            HyPoint2D tempPoint = new HyPoint2D(delSameResult[i]);
                            infPointList.Add(tempPoint);
                        }
                    }
                }
            }

            return infPointList;
        }

        /// <summary>
        /// 计算多边形数组的最大外边界，多边形为合拢多边形并且为二维点，数据由HyLineSeg2D中得到
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> GetMaxOuterLoop(List<HyLineSeg2D> lineSegList,
            double ep_zero = 1E-5, double ep_point = 0.001)
        {
            // Runs the loop-extraction pipeline once and keeps only the first boundary walked.
            // lineSegList is rewritten in place by the first two steps, and its endpoint objects
            // receive graph data. An empty list comes back when no closed boundary can be walked.
            List<HyPoint2D> outerPointList = new List<HyPoint2D>();
            //删除非法对象
            DeltUnvalidLineSeg(lineSegList, ep_zero, ep_point);
            //断开相交的线段
            BreakInterSegment(lineSegList, ep_zero, ep_point);

            List<HyPoint2D> topPointList = new List<HyPoint2D>();

            BuildTopologyRelation(lineSegList, topPointList);

            //删除游离点
            DeltIsolatedPoint(topPointList);

            GetMaxOuterLoopPoints(topPointList, outerPointList, ep_zero);

            return outerPointList;
        }

        /// <summary>
        /// 获得参考点的偏离数值
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetOffSetValue(HyPoint2D ReferencePoint, HyPoint2D offSetPoint, out double x, out double y)
        {
            //参考点与目标点的偏差值
            x = offSetPoint.X - ReferencePoint.X;
            y = offSetPoint.Y - ReferencePoint.Y;
        }

        /// <summary>
        /// 计算二维共面不共线的点形成的多边形面积，如果returnSym为false，返回无符号面积，否则返回有符号面积
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetPolygonArea(List<HyPoint2D> polygonPointList, bool returnSym = false)
        {
            // Shoelace formula written as a fan from the first vertex: each later pair of
            // consecutive vertices adds the cross product of their offsets from vertex 0, which is
            // twice the triangle's signed area. Example: (0,0), (4,0), (4,3), (0,3) give 12 + 12 =
            // 24, so the area is 12. Counterclockwise order with Y up gives a positive sum.
            double area = 0;

            if (polygonPointList == null || polygonPointList.Count < 3)
            {
                return 0;
            }

            HyPoint2D centerPoint = polygonPointList[0];

            for (int i = 1; i < polygonPointList.Count - 1; i++)
            {
                HyPoint2D rightPoint = polygonPointList[i];
                HyPoint2D nextPoint = polygonPointList[i + 1];

                Vector leftVector = new Vector(rightPoint.X - centerPoint.X, rightPoint.Y - centerPoint.Y);
                Vector rightVector = new Vector(nextPoint.X - centerPoint.X, nextPoint.Y - centerPoint.Y);

                area += leftVector.X * rightVector.Y - rightVector.X * leftVector.Y;
            }

            // isConterClock relies on the signed result, so the sign must be kept when returnSym
            // is true.
            if (returnSym)
            {
                area *= 0.5;
            }
            else
            {
                // 顶点顺序为顺时针时面积为负，取绝对值
                area = Math.Abs(area * 0.5);
            }

            return area;
        }

        /// <summary>
        /// 计算共面多边形面积
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetPolygonArea(List<HyPoint3D> polyPointList)
        {
            double area = 0;

            if (polyPointList == null || polyPointList.Count < 3)
            {
                return 0;
            }

            // The fan is anchored at the first vertex. Reversing the vertex order only flips the
            // summed vector, so the returned area is the same either way; fewer than three points
            // give 0.
            HyPoint3D centerPoint = polyPointList[0];
            System.Windows.Media.Media3D.Vector3D normal = new System.Windows.Media.Media3D.Vector3D();

            for (int i = 1; i < polyPointList.Count - 1; i++)
            {
                HyPoint3D leftPoint = polyPointList[i];
                HyPoint3D rightPoint = polyPointList[i + 1];

                System.Windows.Media.Media3D.Vector3D leftVector =
                    new System.Windows.Media.Media3D.Vector3D(leftPoint.X - centerPoint.X, leftPoint.Y - centerPoint.Y, leftPoint.Z - centerPoint.Z);
                System.Windows.Media.Media3D.Vector3D rightVector =
                    new System.Windows.Media.Media3D.Vector3D(rightPoint.X - centerPoint.X, rightPoint.Y - centerPoint.Y, rightPoint.Z - centerPoint.Z);

                // Each fan triangle adds its cross product, so the triangles outside a concave
                // shape cancel; the area is half the length of the sum.
                normal += System.Windows.Media.Media3D.Vector3D.CrossProduct(leftVector, rightVector);

            }

            area = normal.Length * 0.5;

            return area;
        }

        /// <summary>
        /// 返回矩形中点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyPoint2D GetRectCenterPoint2D(List<HyPoint2D> polygon)
        {
            // Midpoint of vertices 0 and 2, the diagonal of a rectangle whose corners are listed
            // in order. The list must hold at least three points.
            HyPoint2D firPoint = polygon[0];
            HyPoint2D secPoint = polygon[2];

            return new HyPoint2D()
            {
                X = (firPoint.X + secPoint.X) / 2.0,
                Y = (firPoint.Y + secPoint.Y) / 2.0
            };
        }

        /// <summary>
        /// 获取拐点数组的OutLine包围盒
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyRect GetShapeHyRect(List<HyPoint2D> shapePointList, double ep_zero = 1e-6)
        {
            // An empty list returns a default HyRect. Bounds are tracked with CompareValue, so a
            // coordinate within ep_zero of the current bound does not replace it; the MinValue and
            // MaxValue starting bounds are always replaced by the first point.
            HyRect shapeSize = new HyRect();
            if (shapePointList.Count > 0)
            {
                double maxX = double.MinValue;
                double minX = double.MaxValue;
                double maxY = double.MinValue;
                double minY = double.MaxValue;

                foreach (HyPoint2D point in shapePointList)
                {
                    if (CompareValue(point.X, maxX, ep_zero) > 0)
                    {
                        maxX = point.X;
                    }

                    if (CompareValue(point.X, minX, ep_zero) < 0)
                    {
                        minX = point.X;
                    }

                    if (CompareValue(point.Y, maxY, ep_zero) > 0)
                    {
                        maxY = point.Y;
                    }

                    if (CompareValue(point.Y, minY, ep_zero) < 0)
                    {
                        minY = point.Y;
                    }
                }

                // Y grows upward here: Top is the largest Y and Bottom the smallest.
                shapeSize.Left = minX;
                shapeSize.Right = maxX;
                shapeSize.Top = maxY;
                shapeSize.Bottom = minY;
            }

            return shapeSize;
        }

        /// <summary>
        /// 获取拐点数组的OutLine包围盒
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Rect GetShapeRect(List<HyPoint2D> shapePointList, double ep_zero = 1e-6)
        {
            // Same bounds as GetShapeHyRect, returned as a Rect anchored at (minX, minY). An empty
            // list returns the default Rect, with zero location and size.
            Rect shapeSize = new Rect();
            if (shapePointList.Count > 0)
            {
                double maxX = double.MinValue;
                double minX = double.MaxValue;
                double maxY = double.MinValue;
                double minY = double.MaxValue;

                foreach (HyPoint2D point in shapePointList)
                {
                    if (CompareValue(point.X, maxX, ep_zero) > 0)
                    {
                        maxX = point.X;
                    }

                    if (CompareValue(point.X, minX, ep_zero) < 0)
                    {
                        minX = point.X;
                    }

                    if (CompareValue(point.Y, maxY, ep_zero) > 0)
                    {
                        maxY = point.Y;
                    }

                    if (CompareValue(point.Y, minY, ep_zero) < 0)
                    {
                        minY = point.Y;
                    }
                }

                shapeSize.Location = new System.Windows.Point(minX, minY);
                shapeSize.Width = maxX - minX;
                shapeSize.Height = maxY - minY;
            }

            return shapeSize;
        }

        /// <summary>
        /// 获取空间点组成的多边形组成线段中，指定朝向的线段，目前支持获得水平向左向右的线段，垂直向下向上的线段
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyLineSeg3D> GetSpecialDirSegs(List<HyPoint3D> pointList, DirectionType directionType, double ep_zero = 1e-6)
        {
            // A null list returns null. The points are treated as a closed ring, so n points give
            // n segments, the last one joining the final point back to the first.
            if (pointList == null)
            {
                return null;
            }
            List<HyLineSeg3D> segList = new List<HyLineSeg3D>();
            List<HyLineSeg3D> oriSegList = new List<HyLineSeg3D>();
            for (int i = 0; i < pointList.Count; i++)
            {
                HyPoint3D tempPoint1 = pointList[i];
                HyPoint3D tempPoint2;
                if (i == pointList.Count - 1)
                {
                    tempPoint2 = pointList[0];
                }
                else
                {
                    tempPoint2 = pointList[i + 1];
                }

                HyLineSeg3D seg = new HyLineSeg3D();

                // Each segment stores its endpoints in HyPoint3D's CompareTo order, so comparing
                // segments does not depend on which way the ring runs.
                if (tempPoint1.CompareTo(tempPoint2) < 0)
                {
                    seg.EndPoint1.Assign(tempPoint1);
                    seg.EndPoint2.Assign(tempPoint2);
                }
                else
                {
                    seg.EndPoint1.Assign(tempPoint2);
                    seg.EndPoint2.Assign(tempPoint1);
                }

                oriSegList.Add(seg);
            }

            // zValue starts at the far end of the range, so the first horizontal (equal-Z) segment
            // always wins. A later one at the same Z within ep_zero is added, and a strictly
            // higher (dtUp) or lower (dtDown) one restarts the list.
            if (directionType == DirectionType.dtUp || directionType == DirectionType.dtDown)
            {
                double zValue;
                if (directionType == DirectionType.dtUp)
                {
                    zValue = double.MinValue;
                }
                else
                {
                    zValue = double.MaxValue;
                }

                foreach (var tempSeg in oriSegList)
                {
                    if (CompareValue(tempSeg.EndPoint1.Z, tempSeg.EndPoint2.Z, ep_zero) == 0)
                    {
                        int compareValue = CompareValue(zValue, tempSeg.EndPoint1.Z, ep_zero);

                        if (compareValue == 0)
                        {
                            segList.Add(tempSeg);
                        }
                        else if (directionType == DirectionType.dtUp && compareValue < 0)
                        {
                            segList.Clear();
                            segList.Add(tempSeg);
                            zValue = tempSeg.EndPoint1.Z;
                        }
                        else if (directionType == DirectionType.dtDown && compareValue > 0)
                        {
                            segList.Clear();
                            segList.Add(tempSeg);
                            zValue = tempSeg.EndPoint1.Z;
                        }
                    }
                }
            }
            else
            {
                // For the remaining directions the reference is the lowest horizontal segment. The
                // dtUp call only tests that at least one horizontal segment exists; without one
                // the result is null.
                HyLineSeg3D idenSeg = null;
                var vertSegList = GetSpecialDirSegs(pointList, DirectionType.dtUp, ep_zero);
                if (vertSegList.Count == 0)
                {
                    return null;
                }
                vertSegList = GetSpecialDirSegs(pointList, DirectionType.dtDown, ep_zero);
                if (vertSegList.Count > 0)
                {
                    idenSeg = vertSegList[0];
                }
                else
                {
                    return null;
                }

                if (vertSegList.Count > 0)
                {
                    // dtLeft takes the first other ring segment that touches the reference's
                    // EndPoint1. Any other direction value takes the first one that touches its
                    // EndPoint2. Endpoints are matched with ep_zero as the point tolerance.
                    if (directionType == DirectionType.dtLeft)
                    {
                        foreach (var tempSeg in oriSegList)
                        {
                            if (CheckIsSamePoint(idenSeg.EndPoint1, tempSeg.EndPoint1, ep_zero) &&
                                !CheckIsSamePoint(idenSeg.EndPoint2, tempSeg.EndPoint2, ep_zero) ||
                                CheckIsSamePoint(idenSeg.EndPoint1, tempSeg.EndPoint2, ep_zero) &&
                                !CheckIsSamePoint(idenSeg.EndPoint1, tempSeg.EndPoint1, ep_zero))
                            {
                                segList.Add(tempSeg);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (var tempSeg in oriSegList)
                        {
                            if (CheckIsSamePoint(idenSeg.EndPoint2, tempSeg.EndPoint1, ep_zero) &&
                                !CheckIsSamePoint(idenSeg.EndPoint1, tempSeg.EndPoint2, ep_zero) ||
                                CheckIsSamePoint(idenSeg.EndPoint2, tempSeg.EndPoint2, ep_zero) &&
                                !CheckIsSamePoint(idenSeg.EndPoint1, tempSeg.EndPoint1, ep_zero))
                            {
                                segList.Add(tempSeg);
                                break;
                            }
                        }
                    }
                }
            }
            return segList;
        }

        /// <summary>
        /// 计算两条空间直线的交点，不共面或平行返回false
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(TGLine3D line1, TGLine3D line2,
            ref HyPoint3D interpoint, double ep_point = 0.001, double ep_zero = 1E-8)
        {
            // Parallel directions (zero cross product) give false, even when the lines coincide.
            System.Windows.Media.Media3D.Vector3D line1Vector = new System.Windows.Media.Media3D.Vector3D(line1.l, line1.m, line1.n);
            System.Windows.Media.Media3D.Vector3D line2Vector = new System.Windows.Media.Media3D.Vector3D(line2.l, line2.m, line2.n);
            System.Windows.Media.Media3D.Vector3D planeVector = System.Windows.Media.Media3D.Vector3D.CrossProduct(line1Vector, line2Vector);

            if (CompareValue(planeVector.Length, 0, ep_zero) == 0)
            {
                return false;
            }

            double xValue = line2.x - line1.x;
            double yValue = line2.y - line1.y;
            double zValue = line2.z - line1.z;

            // The scalar triple product (P2 - P1)·(d1 × d2) must be 0 for the lines to be
            // coplanar; skew lines give false. The product is unnormalised, so ep_zero applies to
            // a value that grows with the direction lengths and the offset between the lines.
            if (CompareValue(xValue * (line1.m * line2.n - line2.m * line1.n) -
                line1.l * (yValue * line2.n - line2.m * zValue) + line2.l * (yValue * line1.n - line1.m * zValue),
                0, ep_zero) != 0)
            {
                return false;
            }

            HyPlane newPlane = new HyPlane();
            newPlane.Point.X = line2.x;
            newPlane.Point.Y = line2.y;
            newPlane.Point.Z = line2.z;

            var newVector =
                    System.Windows.Media.Media3D.Vector3D.CrossProduct(planeVector, line2Vector);

            newPlane.Vi = newVector.X;
            newPlane.Vj = newVector.Y;
            newPlane.Vk = newVector.Z;

            return Intersect(line1, newPlane, ref interpoint, ep_zero);
        }

        /// <summary>
        /// 判断空间线是否和空间平面相交，相交则出相交点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(TGLine3D line, HyPlane plane, ref HyPoint3D interPoint, double ep_zero = 1e-8)
        {
            // Solves n·(P0 + t·d - Q) = 0, with Q the plane's point and n its normal, giving t =
            // n·(Q - P0) / (n·d). A direction parallel to the plane gives false, even for a line
            // lying in the plane. Example: the plane z = 5 and a line from (1,2,0) with direction
            // (0,0,2) give t = 2.5 and the point (1,2,5).
            System.Windows.Media.Media3D.Vector3D vector = plane.GetNormalVector();
            System.Windows.Media.Media3D.Vector3D lineVector = new System.Windows.Media.Media3D.Vector3D(line.l, line.m, line.n);

            double vectorMultiVector = System.Windows.Media.Media3D.Vector3D.DotProduct(vector, lineVector);

            if (CompareValue(vectorMultiVector, 0, ep_zero) == 0)
            {
                return false;
            }

            double value = ((plane.Point.X - line.x) * vector.X + (plane.Point.Y - line.y) * vector.Y + (plane.Point.Z - line.z) * vector.Z)
                / vectorMultiVector;

            interPoint.X = value * line.l + line.x;
            interPoint.Y = value * line.m + line.y;
            interPoint.Z = value * line.n + line.z;

            return true;
        }

        /// <summary>
        /// 判断空间线段和空间平面相交，相交则出相交点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyLineSeg3D lineSeg, HyPlane plane,
            ref HyPoint3D interPoint, double ep_zero = 1e-8, double ep_point = 0.001)
        {
            // The segment is extended to a line and the crossing is kept only if it lies on the
            // segment. interPoint is overwritten even when false is returned.
            if (!Intersect(MakeLine(lineSeg.EndPoint1, lineSeg.EndPoint2), plane, ref interPoint, ep_zero))
            {
                return false;
            }

            if (!CheckPointOnSegment(interPoint, lineSeg, ep_zero, ep_point))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断空间线段和空间线段是否相交，暂时只供两条相交使用
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyLineSeg3D segA, HyLineSeg3D segB, ref HyPoint3D interPoint,
            double ep_point = 0.001, double ep_zero = 1e-8)
        {
            // Works only for coplanar, non-parallel segments, so overlapping collinear segments
            // give false. The crossing must lie on both segments.
            if (segA == null || segB == null)
            {
                return false;
            }

            TGLine3D lineA = MakeLine(segA.EndPoint1, segA.EndPoint2);
            TGLine3D lineB = MakeLine(segB.EndPoint1, segB.EndPoint2);

            if (Intersect(lineA, lineB, ref interPoint, ep_point, ep_zero) &&
                CheckPointOnSegment(interPoint, segA, ep_zero, ep_point) &&
                CheckPointOnSegment(interPoint, segB, ep_zero, ep_point))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断空间线和空间线段相交，相交则出相交点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(TGLine3D line, HyLineSeg3D seg, ref HyPoint3D interPoint,
            double ep_point = 0.001, double ep_zero = 1e-8)
        {
            // Like the segment-segment case, but only the second operand is bounded. interPoint is
            // written before the segment test, so it can hold a point off the segment when false
            // is returned.
            TGLine3D segLine = MakeLine(seg.EndPoint1, seg.EndPoint2);

            if (!Intersect(line, segLine, ref interPoint, ep_point, ep_zero))
            {
                return false;
            }

            if (!CheckPointOnSegment(interPoint, seg, ep_zero, ep_point))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断二维线段是否相交
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyLineSeg2D lineSeg1, HyLineSeg2D lineSeg2, ref HyPoint2D interPoint,
            double ep_line = 1e-5, double ep_point = 0.001)
        {
            // LineIntersect finds the crossing of the infinite lines, and the point must then lie
            // on both segments. ep_line is passed to CheckPointOnSegment as eplisonZero, the value
            // its cross product is matched against.
            bool isOK = false;
            TGLine2D line1 = MakeLine(lineSeg1.EndPoint1, lineSeg1.EndPoint2);
            TGLine2D line2 = MakeLine(lineSeg2.EndPoint1, lineSeg2.EndPoint2);

            if (LineIntersect(line1, line2, ref interPoint, ep_line))
            {
                isOK = CheckPointOnSegment(interPoint, lineSeg1, ep_line, ep_point) &&
                    CheckPointOnSegment(interPoint, lineSeg2, ep_line, ep_point);
            }

            return isOK;
        }

        /// <summary>
        /// 判断二维的线段和直线是否是相交的
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyLineSeg2D lineSeg, TGLine2D line, ref HyPoint2D interPoint,
            double ep_line = 1e-5, double ep_zero = 1e-8, double ep_point = 0.001)
        {
            // Same pattern as the segment-segment overload, with only the segment bounded.
            TGLine2D segLine = MakeLine(lineSeg.EndPoint1, lineSeg.EndPoint2);

            if (!LineIntersect(line, segLine, ref interPoint, ep_line))
            {
                return false;
            }

            if (CheckPointOnSegment(interPoint, lineSeg, ep_zero, ep_point))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否有直线与线段群组相交，列表中返回各个交点，有交点返回true
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(TGLine3D line, List<HyLoop> loopList,
            ref List<HyPoint3D> interPointList, double ep_zero = 1e-6)
        {
            // Appends every edge hit from all loops to interPointList, which is not cleared first.
            // ep_zero is used as both the point and the zero tolerance of each edge test. A line
            // through a vertex shared by two edges is hit by both edges, so that point is added
            // twice.
            if (loopList == null || interPointList == null)
            {
                return false;
            }

            foreach (HyLoop loop in loopList)
            {
                foreach (HyLineSeg3D seg in loop.GetEdgeList())
                {
                    HyPoint3D interPoint = new HyPoint3D();
                    if (Intersect(line, seg, ref interPoint, ep_zero, ep_zero))
                    {
                        interPointList.Add(interPoint);
                    }
                }
            }

            if (interPointList.Count > 0)
            {
                // Sorted with HyPoint3D's own ordering; the plane-face intersection pairs
                // neighbouring entries of this order into segments.
                interPointList.Sort();
            }

            return interPointList.Count > 0;
        }

        /// <summary>
        /// 判断空间直线和面是否相交，只判断直线和面，不考虑线完整性，相交返回true，不相交返回false
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(TGLine3D line, HyPlanarFace planarFace, ref HyPoint3D interPoint, double ep_zero = 1e-6)
        {
            // Finds where the line pierces the face's plane, then classifies that point against
            // each loop of the face in order.
            if (planarFace == null || interPoint == null)
            {
                return false;
            }

            HyPlane plane = planarFace.GetPlane(ep_zero);

            if (plane != null)
            {
                if (Intersect(line, plane, ref interPoint, ep_zero))
                {
                    // A point on an edge of any loop checked before a containing hole gives true.
                    // A point inside a hole gives false once that hole is reached. Otherwise the
                    // result is true only when some outer loop contains the point.
                    bool isInside = false;
                    foreach (HyLoop loop in planarFace.LoopList)
                    {
                        PointLoopPosType posResult = CalcPointLoopPos(interPoint, loop, ep_zero);

                        //如果出现点在边上则直接返回true
                        if (posResult == PointLoopPosType.ptOnside)
                        {
                            isInside = true;
                            break;
                        }

                        //如果是孔洞且点在孔洞内则直接返回false
                        if (posResult == PointLoopPosType.ptInside && loop.InnerLoop)
                        {
                            isInside = false;
                            break;
                        }

                        //如果是主轮廓则需要等全部计算完成才能和false判断
                        if (posResult == PointLoopPosType.ptInside && !loop.InnerLoop)
                        {
                            isInside = true;
                        }
                    }

                    return isInside;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// 二维直线和以中心点和半径形成的圆相交情况
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(TGLine2D line, HyPoint2D centerPoint, double radius,
            List<HyPoint2D> interPoints, double ep_zero = 1e-6)
        {
            // interPoints is cleared first. A degenerate line fails, and so does a line whose
            // distance from the centre exceeds radius + ep_zero.
            interPoints.Clear();

            if (CompareValue(line.a, 0, ep_zero) == 0 && CompareValue(line.b, 0, ep_zero) == 0)
            {
                return false;
            }

            if (CompareValue(Distance(centerPoint, line, 1e-8), radius, ep_zero) > 0)
            {
                return false;
            }

            if (CompareValue(line.b, 0, ep_zero) == 0)
            {
                // Here line.b is 0 and ax+c=0, so x is −c/a.
                double Bx = -line.c / line.a;
                // Half-chord length √(r² - (x - cx)²) along the vertical line. Example: a centre
                // at (0,0), radius 5 and the line x = 3 give 4, so the points are (3,4) and
                // (3,-4).
                double preCalValue = Math.Sqrt(Math.Pow(radius, 2) -
                      Math.Pow(Bx - centerPoint.X, 2));

                HyPoint2D iPoint = new HyPoint2D(Bx, centerPoint.Y + preCalValue);
                interPoints.Add(iPoint);

                // A half-chord within ep_zero of 0 means the line is tangent, so only one point is
                // kept.
                if (CompareValue(preCalValue, 0, ep_zero) != 0)
                {
                    HyPoint2D iPoint1 = new HyPoint2D(Bx,
                        centerPoint.Y - preCalValue);
                    interPoints.Add(iPoint1);
                }
            }
            else
            {
                // For b ≠ 0 the line is rewritten as y = A·x + B and substituted into (x + n)² +
                // (y + m)² = r², where n and m are the negated centre. temp2 is the quadratic's
                // reduced discriminant, B3 its square root, and B2 = A² + 1 the leading
                // coefficient of the quadratic.
                double A = -line.a / line.b;
                double B = -line.c / line.b;

                double n = -centerPoint.X;
                double m = -centerPoint.Y;
                double temp = radius;

                double B2 = Math.Pow(A, 2) + 1;

                double temp2 = ((A * A + 1) * temp * temp - n * n * A * A + (2 * n * m + 2 * B * n) * A - m * m - 2 * B * m - B * B);
                double B3 = Math.Sqrt(temp2);

                HyPoint2D iPoint = new HyPoint2D();
                iPoint.X = -(B3 + m * A + B * A + n) / B2;
                iPoint.Y = -((B3 + n) * A + m * A * A - B) / B2;
                interPoints.Add(iPoint);

                HyPoint2D iPoint1 = new HyPoint2D();
                iPoint1.X = (B3 - m * A - B * A - n) / B2;
                iPoint1.Y = -(A * n - A * B3 + m * A * A - B) / B2;
                // A tangent line makes both roots coincide, so the second point is added only when
                // it differs from the first, with ep_zero as the coordinate tolerance.
                if (!CheckIsSamePoint(iPoint, iPoint1, ep_zero))
                {
                    interPoints.Add(iPoint1);
                }
            }

            return interPoints.Count > 0;
        }

        /// <summary>
        /// 判断线段是否和圆相交
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyLineSeg2D seg, HyPoint2D centerPoint,
            double radius, List<HyPoint2D> interPoints, double ep_zero = 1e-6)
        {
            // interPoints is cleared. The infinite line is intersected first, and only points on
            // the segment are kept; the segment test uses ep_zero as eplisonZero.
            interPoints.Clear();

            TGLine2D line = MakeLine(seg.EndPoint1, seg.EndPoint2);

            List<HyPoint2D> queueP = new List<HyPoint2D>();
            if (!Intersect(line, centerPoint, radius, queueP, ep_zero))
            {
                return false;
            }

            foreach (HyPoint2D tempPoint in queueP)
            {
                if (CheckPointOnSegment(tempPoint, seg, ep_zero))
                {
                    interPoints.Add(tempPoint);
                }
            }

            return interPoints.Count > 0;
        }

        /// <summary>
        /// 判断线段是否在线段组成的封闭区域中（含线段端点相交的点），返回相交线段的序列，主要用于计算支架遮罩，找到既在封闭区域又和一个方向的遮罩线相交的线段
        /// 有交点时不返回null，将断点存入队列中，未相交点前返回空的队列
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyLineSeg2D> Intersect(HyLineSeg2D seg, List<HyLineSeg2D> loopSegList, double ep_line = 1e-5, double ep_point = 0.001)
        {
            // Collects where seg crosses the boundary segments, merges near-duplicate hits (a
            // crossing at a shared vertex is found twice), sorts them and pairs them up: hits 0-1,
            // 2-3 and so on become the pieces of seg inside the area.
            List<HyLineSeg2D> resultSegList = new List<HyLineSeg2D>();

            List<HyPoint2D> interPointList = new List<HyPoint2D>();

            foreach (HyLineSeg2D loopSeg in loopSegList)
            {
                HyPoint2D interPoint = new HyPoint2D();

                if (Intersect(seg, loopSeg, ref interPoint, ep_line, ep_point))
                {
                    interPointList.Add(interPoint);
                }
            }

            if (interPointList.Count > 0)
            {
                //这个地方需要一个精度参数来消除相交点较远但距离小于ep_point的情况
                DelRepeatedPoints(interPointList, ep_point);

                interPointList.Sort();

                // The pairing relies on crossings alternating between entering and leaving, which
                // holds when seg starts and ends outside the area. An odd count, as when one end
                // lies inside, gives an empty list.
                if (interPointList.Count % 2 == 0)
                {
                    for (int i = 0; i < interPointList.Count - 1; i += 2)
                    {
                        HyLineSeg2D lineSeg = new HyLineSeg2D(interPointList[i], interPointList[i + 1]);
                        resultSegList.Add(lineSeg);
                    }
                }
            }

            return resultSegList;
        }

        /// <summary>
        /// 计算平面和平面面的相交面，不等于0时返回相关的相交线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyPlane plane, HyPlanarFace planarFace,
            ref List<HyLineSeg3D> interSegList, double ep_zero = 1e-6)
        {
            // Cuts the face's plane with the given plane to get a line, finds where that line
            // crosses the face's loop edges, turns neighbouring hits into segments and keeps those
            // within the face. Segments are appended to interSegList without clearing it.
            if (plane == null || planarFace == null || interSegList == null)
            {
                return false;
            }

            var tempPlane = planarFace.GetPlane(ep_zero);

            if (tempPlane == null)
            {
                return false;
            }

            TGLine3D line = new TGLine3D();
            if (!Intersect(plane, tempPlane, ref line, ep_zero))
            {
                return false;
            }

            List<HyPoint3D> interPoints = new List<HyPoint3D>();
            if (Intersect(line, planarFace.LoopList, ref interPoints, ep_zero))
            {
                if (interPoints.Count < 2)
                {
                    return false;
                }

                // Consecutive sorted hits become segments. The loop below then drops segments that
                // lie fully inside a hole, or whose middle lies outside the outer loop (across a notch).
                for (int i = 0; i < interPoints.Count - 1; i++)
                {
                    HyPoint3D tempPoint1 = interPoints[i];
                    HyPoint3D tempPoint2 = interPoints[i + 1];

                    HyLineSeg3D interSeg = new HyLineSeg3D(tempPoint1, tempPoint2);
                    interSegList.Add(interSeg);
                }
            }
            else
            {
                return false;
            }

            // Walks backward so removals do not shift the indexes still to be visited. Holes are
            // tested with both endpoints but outer loops with the midpoint, because the endpoints
            // are boundary hits themselves and would read as on an edge.
            for (int i = interSegList.Count - 1; i > -1; i--)
            {
                HyLineSeg3D tempSeg = interSegList[i];
                foreach (HyLoop loop in planarFace.LoopList)
                {
                    if (loop.InnerLoop)
                    {
                        if (CalcPointLoopPos(tempSeg.EndPoint1, loop, ep_zero) != PointLoopPosType.ptOutside &&
                            CalcPointLoopPos(tempSeg.EndPoint2, loop, ep_zero) != PointLoopPosType.ptOutside)
                        {
                            interSegList.Remove(tempSeg);
                            break;
                        }
                    }
                    else if (CalcPointLoopPos(new HyPoint3D((tempSeg.EndPoint1.X + tempSeg.EndPoint2.X) * 0.5,
                        (tempSeg.EndPoint1.Y + tempSeg.EndPoint2.Y) * 0.5, (tempSeg.EndPoint1.Z + tempSeg.EndPoint2.Z) * 0.5),
                        loop, ep_zero) == PointLoopPosType.ptOutside)
                    {
                        interSegList.Remove(tempSeg);
                        break;
                    }
                }
            }

            // Returns true once at least two hits were found, even when every segment was filtered
            // out, so callers should check interSegList's count as well.
            return true;
        }

        /// <summary>
        /// 计算两个空间平面的相交线，无交线返回false
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Intersect(HyPlane plane1, HyPlane plane2, ref TGLine3D interLine, double ep_zero = 1e-6)
        {
            // The intersection line runs along n1 × n2; parallel or coinciding planes give false.
            if (plane1 == null || plane2 == null)
            {
                return false;
            }

            System.Windows.Media.Media3D.Vector3D vectorResult =
                System.Windows.Media.Media3D.Vector3D.CrossProduct(plane1.GetNormalVector(), plane2.GetNormalVector());

            if (CompareValue(vectorResult.Length, 0, ep_zero) == 0)
            {
                return false;
            }

            // To find a point on the intersection, a line is laid in plane 1 through its stored
            // point, along n1 × (n1 × n2), which is perpendicular to the intersection direction.
            // Where it crosses plane 2 lies on both planes.
            System.Windows.Media.Media3D.Vector3D vectorResult1 =
                System.Windows.Media.Media3D.Vector3D.CrossProduct(plane1.GetNormalVector(), vectorResult);

            TGLine3D tempLine;
            tempLine = new TGLine3D();
            tempLine.l = vectorResult1.X;
            tempLine.m = vectorResult1.Y;
            tempLine.n = vectorResult1.Z;
            tempLine.x = plane1.Point.X;
            tempLine.y = plane1.Point.Y;
            tempLine.z = plane1.Point.Z;

            HyPoint3D tempPoint = new HyPoint3D();

            if (!Intersect(tempLine, plane2, ref tempPoint, ep_zero))
            {
                return false;
            }

            interLine = new TGLine3D();
            interLine.l = vectorResult.X;
            interLine.m = vectorResult.Y;
            interLine.n = vectorResult.Z;
            interLine.x = tempPoint.X;
            interLine.y = tempPoint.Y;
            interLine.z = tempPoint.Z;

            return true;
        }

        /// <summary>
        /// 判断点群组围成的区域是顺时针还是逆时针方向, 只适合XY平面内，逆时针为true，顺时针为false
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool isConterClock(List<HyPoint2D> pointList)
        {
            // Positive signed area means counterclockwise with Y up. A list too short to form a
            // polygon has area 0 and reports clockwise.
            return GetPolygonArea(pointList, true) > 0;
        }

        /// <summary>
        /// 计算二维线线的交点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool LineIntersect(TGLine2D line1, TGLine2D line2, ref HyPoint2D interpoint, double ep_line = 1e-5)
        {
            // Cramer's rule on a1·x + b1·y = -c1 and a2·x + b2·y = -c2: zmY is the determinant
            // a1·b2 - a2·b1, which is zero for parallel lines.
            double zmY = line1.a * line2.b - line2.a * line1.b;
            if (CompareValue(Math.Abs(zmY), ep_line, 1e-2) < 0)
            {
                return false;
            }

            interpoint.X = (line2.c * line1.b - line1.c * line2.b) / zmY;
            interpoint.Y = (line2.a * line1.c - line1.a * line2.c) / zmY;

            // A zero determinant with a zero numerator divides 0 by 0 and gives NaN, which is
            // reported as no intersection.
            if (double.IsNaN(interpoint.X) || double.IsNaN(interpoint.Y))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 生成 TGline2d 的结构，已知坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TGLine2D MakeLine(double x1, double y1, double x2, double y2, double eplison = 0.001)
        {
            // Builds a·x + b·y + c = 0 through both points with a = y2 - y1, b = x1 - x2 and c =
            // y1·x2 - x1·y2, then flips every sign so that a is never negative; a snaps to 0 when
            // y1 and y2 match within eplison. Example: (0,0) and (1,-2) give a = -2, flipped to a
            // = 2, b = 1, c = 0, which is 2x + y = 0.
            TGLine2D line;
            line = new TGLine2D();

            if (CompareValue(y1, y2, eplison) == 0)
            {
                line.a = 0;
            }
            else
            {
                line.a = y2 - y1;
            }

            int uvSymbol = 1;
            if (line.a < 0)
            {
                uvSymbol = -1;
                line.a = uvSymbol * line.a;
            }

            line.b = uvSymbol * (x1 - x2);
            line.c = uvSymbol * (y1 * x2 - x1 * y2);

            return line;
        }

        /// <summary>
        /// 生成 TGline2d 的结构，已知点坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TGLine2D MakeLine(HyPoint2D point1, HyPoint2D point2, double eplison = 0.001)
        {
            // Same construction and sign rule as the coordinate overload.
            TGLine2D line;
            line = new TGLine2D();

            if (CompareValue(point1.Y, point2.Y, eplison) == 0)
            {
                line.a = 0;
            }
            else
            {
                line.a = point2.Y - point1.Y;
            }

            int uvSymbol = 1;
            if (line.a < 0)
            {
                uvSymbol = -1;
                line.a = uvSymbol * line.a;
            }

            line.b = uvSymbol * (point1.X - point2.X);
            line.c = uvSymbol * (point1.Y * point2.X - point1.X * point2.Y);

            return line;
        }

        /// <summary>
        /// 生成空间点形成的空间线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TGLine3D MakeLine(System.Windows.Media.Media3D.Point3D point1, System.Windows.Media.Media3D.Point3D point2)
        {
            // The direction is point2 - point1, unnormalised, and the fixed point is point1.
            // Coinciding points give a zero direction, which several callers treat as a failure
            // case.
            return new TGLine3D()
            {
                l = point2.X - point1.X,
                m = point2.Y - point1.Y,
                n = point2.Z - point1.Z,
                x = point1.X,
                y = point1.Y,
                z = point1.Z
            };
        }

        /// <summary>
        /// 生成空间点形成的空间线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TGLine3D MakeLine(HyPoint3D point1, HyPoint3D point2)
        {
            // Same construction as the Point3D overload.
            return new TGLine3D()
            {
                l = point2.X - point1.X,
                m = point2.Y - point1.Y,
                n = point2.Z - point1.Z,
                x = point1.X,
                y = point1.Y,
                z = point1.Z
            };
        }

        /// <summary>
        /// 空间点形成的平面
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool MakePlane(HyPoint3D pointP, HyPoint3D pointQ, HyPoint3D pointS, out HyPlane plane, double ep_zero = 1e-8)
        {
            // The normal is (Q - P) × (S - P), unnormalised, with P as the plane's point, and its
            // direction follows the point order. Collinear points (normal length within ep_zero)
            // or null points give false and leave plane null.
            plane = null;

            if (pointP == null || pointQ == null || pointS == null)
            {
                return false;
            }

            System.Windows.Media.Media3D.Vector3D v1 = new System.Windows.Media.Media3D.Vector3D(
                pointQ.X - pointP.X, pointQ.Y - pointP.Y, pointQ.Z - pointP.Z);
            System.Windows.Media.Media3D.Vector3D v2 = new System.Windows.Media.Media3D.Vector3D(
                pointS.X - pointP.X, pointS.Y - pointP.Y, pointS.Z - pointP.Z);

            System.Windows.Media.Media3D.Vector3D v3 =
                System.Windows.Media.Media3D.Vector3D.CrossProduct(v1, v2);

            if (CompareValue(v3.Length, 0, ep_zero) == 0)
            {
                return false;
            }

            plane = new HyPlane();
            plane.Point.X = pointP.X;
            plane.Point.Y = pointP.Y;
            plane.Point.Z = pointP.Z;
            plane.Vi = v3.X;
            plane.Vj = v3.Y;
            plane.Vk = v3.Z;

            return true;
        }

        /// <summary>
        /// 合并线段中共线的线段，要求线段的顺序是首位相连的线段数组
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyLineSeg3D> MergeSegments(List<HyLineSeg3D> segList, double ep_point = 0.001, double ep_zero = 1e-6)
        {
            // Builds its own list of new segments from the input and edits only those. It
            // repeatedly takes the last remaining segment and absorbs every collinear segment that
            // touches or overlaps it. A segment that absorbed nothing moves to the result.
            List<HyLineSeg3D> resultList = new List<HyLineSeg3D>();
            List<HyLineSeg3D> oriSegList = new List<HyLineSeg3D>();

            foreach (var seg in segList)
            {
                HyLineSeg3D tempSeg = new HyLineSeg3D(seg);
                oriSegList.Add(tempSeg);
            }

            List<HyPoint3D> pointList = new List<HyPoint3D>();

            // Ends when at most one segment is left, and that last one is added to the result
            // without further checks.
            while (oriSegList.Count > 1)
            {
                bool canMerge = false;
                HyLineSeg3D hlSeg1 = oriSegList[oriSegList.Count - 1];

                var line1 = MakeLine(hlSeg1.EndPoint1, hlSeg1.EndPoint2);

                // A segment that absorbed others stays last in the list and is tried again in the
                // next round, so chains such as A-B-C fold into one. Removing hlSeg2 at index i
                // only shifts later entries, so the descending loop is unaffected.
                for (int i = oriSegList.Count - 2; i > -1; i--)
                {
                    HyLineSeg3D hlSeg2 = oriSegList[i];

                    var line2 = MakeLine(hlSeg2.EndPoint1, hlSeg2.EndPoint2);

                    if (!CheckCollinear(line1, line2, ep_point))
                    {
                        continue;
                    }

                    if (CheckPointOnSegment(hlSeg1.EndPoint1, hlSeg2, ep_zero, ep_point) ||
                        CheckPointOnSegment(hlSeg1.EndPoint2, hlSeg2, ep_zero, ep_point) ||
                        CheckPointOnSegment(hlSeg2.EndPoint1, hlSeg1, ep_zero, ep_point) ||
                        CheckPointOnSegment(hlSeg2.EndPoint2, hlSeg1, ep_zero, ep_point))
                    {
                        canMerge = true;
                        // The merged segment takes the first and last of the four endpoints after
                        // sorting them with HyPoint3D's ordering, running from the last to the
                        // first.
                        pointList.Clear();
                        pointList.Add(new HyPoint3D(hlSeg1.EndPoint1));
                        pointList.Add(hlSeg1.EndPoint2);
                        pointList.Add(hlSeg2.EndPoint1);
                        pointList.Add(hlSeg2.EndPoint2);
                        pointList.Sort();
                        hlSeg1.EndPoint1.AssignCoor(pointList[3]);
                        hlSeg1.EndPoint2.AssignCoor(pointList[0]);
                        oriSegList.Remove(hlSeg2);
                    }
                }

                if (!canMerge)
                {
                    oriSegList.Remove(hlSeg1);
                    resultList.Add(hlSeg1);
                }
            }

            resultList.AddRange(oriSegList);

            return resultList;
        }

        /// <summary>
        /// 计算两个线段间的最小距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double MinDistance(System.Windows.Media.Media3D.Point3D segAPoint1, System.Windows.Media.Media3D.Point3D segAPoint2,
            System.Windows.Media.Media3D.Point3D segBPoint1, System.Windows.Media.Media3D.Point3D segBPoint2)
        {
            //计算两条线段的方向向量及起点差
            double ux = segAPoint2.X - segAPoint1.X;
            // Closest-point method for two segments: points are A1 + s·u and B1 + t·v with s and t
            // in [0, 1]. Here a = u·u, b = u·v, c = v·v, d = u·w and e = v·w, where w = A1 - B1.
            double uy = segAPoint2.Y - segAPoint1.Y;
            double uz = segAPoint2.Z - segAPoint1.Z;
            double vx = segBPoint2.X - segBPoint1.X;
            double vy = segBPoint2.Y - segBPoint1.Y;
            double vz = segBPoint2.Z - segBPoint1.Z;
            double wx = segAPoint1.X - segBPoint1.X;
            double wy = segAPoint1.Y - segBPoint1.Y;
            double wz = segAPoint1.Z - segBPoint1.Z;
            //计算出a，b，c的值
            double a = ux * ux + uy * uy + uz * uz, b = ux * vx + uy * vy + uz * vz, c = vx * vx + vy * vy + vz * vz;
            double d = ux * wx + uy * wy + uz * wz, e = vx * wx + vy * wy + vz * wz;
            //计算D
            double D = a * c - b * b, DS = D, DT = D;
            // s and t are kept as fractions sc/DS and tc/DT, so the clamping below works on
            // numerators and divides only once at the end.
            double sc = 0, tc = 0;

            //如果D太小，就是完全平行
            if (CompareValue(D, 0, 1e-8) == 0)
            {
                // For parallel segments s is fixed at 0 (point A1), and t is solved for that point
                // as t = e / c.
                sc = 0;
                DS = 1;
                tc = e;
                DT = c;
            }
            else
            {
                // Unclamped minimiser of |w + s·u - t·v|²: s = (b·e - c·d)/D and t = (a·e -
                // b·d)/D. When s leaves [0, 1] it is clamped to the nearer end and t is re-solved
                // for that end.
                sc = b * e - c * d;
                tc = a * e - b * d;
                //分四种情况判断
                if (sc < 0)
                {
                    sc = 0;
                    tc = e;
                    DT = c;
                }
                else if (sc > DS)
                {
                    sc = DS;
                    tc = e + b;
                    DT = c;
                }
            }

            // t is then clamped to [0, 1]; with t fixed at an end, s is re-solved as -d/a or (b -
            // d)/a and clamped again.
            if (tc < 0)
            {
                tc = 0;

                if (-d < 0)
                {
                    sc = 0;
                }
                else if (-d > a)
                {
                    sc = DS;
                }
                else
                {
                    sc = -d;
                    DS = a;
                }
            }
            else if (tc > DT)
            {
                tc = DT;

                if (-d + b < 0)
                {
                    sc = 0;
                }
                else if (-d + b > a)
                {
                    sc = DS;
                }
                else
                {
                    sc = -d + b;
                    DS = a;
                }
            }

            double dTempS = 0;
            double dTempT = 0;

            // Numerators within 1e-8 of 0 are taken as exactly 0.
            if (CompareValue(sc, 0, 1e-8) == 0)
            {
                dTempS = 0;
            }
            else
            {
                dTempS = sc / DS;
            }

            if (CompareValue(tc, 0, 1e-8) == 0)
            {
                dTempT = 0;
            }
            else
            {
                dTempT = tc / DT;
            }

            // The result is the length of w + s·u - t·v, the gap between the two closest points.
            // Example: A from (0,0,0) to (1,0,0) and B from (0,1,0) to (1,1,0) are parallel,
            // giving s = 0, t = 0 and a distance of 1.
            double dResultValueX = wx + dTempS * ux - dTempT * vx;
            double dResultValueY = wy + dTempS * uy - dTempT * vy;
            double dResultValueZ = wz + dTempS * uz - dTempT * vz;

            return Math.Sqrt((dResultValueX) * (dResultValueX) + (dResultValueY) * (dResultValueY) + (dResultValueZ) * (dResultValueZ));
        }

        /// <summary>
        /// 计算点对直线的对称点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyPoint2D MirrorPoint(HyPoint2D point, TGLine2D line, double ep_point = 0.001, double ep_zero = 1e-6)
        {
            // A point on the line is returned as a new point with the same coordinates.
            HyPoint2D mirPoint = new HyPoint2D(point);

            if (CheckPointOnLine(point, line, ep_zero))
            {
                return mirPoint;
            }

            HyPoint2D perPoint = new HyPoint2D();
            // The segment from the point to its foot is pushed past the foot by the same distance,
            // landing on the mirror image. Example: the line y = 0 and the point (2,3) give the
            // foot (2,0), distance 3 and the mirror (2,-3). If either step fails, the result keeps
            // the original coordinates.
            if (CalcPerpendicularPoint(point, line, ref perPoint, ep_zero))
            {
                double dist = Distance(point, perPoint);

                HyPoint2D oriPoint1 = new HyPoint2D();
                HyPoint2D oriPoint2 = new HyPoint2D();
                if (CalcSegSpon_IndenPoint(point, perPoint, 0, dist, ref oriPoint1, ref oriPoint2, ep_point))
                {
                    mirPoint.Assign(oriPoint2);
                }
            }
            return mirPoint;
        }

        /// <summary>
        /// 二维向量求叉积，结果小于精度返回0
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Multiply(HyPoint2D sp, HyPoint2D ep, HyPoint2D op, double Epsilon = 1E-6)
        {
            // Cross product of sp - op and ep - op: positive when ep lies counterclockwise of sp
            // as seen from op with Y up, negative when clockwise, and 0 when collinear. Each
            // offset and the result snap to 0 below Epsilon, so nearly collinear triples give
            // exactly 0.
            double ABoffx = sp.X - op.X;

            if (Math.Abs(ABoffx) < Epsilon)
            {
                ABoffx = 0;
            }

            double ACoffy = ep.Y - op.Y;

            if (Math.Abs(ACoffy) < Epsilon)
            {
                ACoffy = 0;
            }

            double ACoffx = ep.X - op.X;

            if (Math.Abs(ACoffx) < Epsilon)
            {
                ACoffx = 0;
            }

            double ABoffy = sp.Y - op.Y;

            if (Math.Abs(ABoffy) < Epsilon)
            {
                ABoffy = 0;
            }

            double resultValue = ABoffx * ACoffy - ACoffx * ABoffy;

            if (Math.Abs(resultValue) < Epsilon)
            {
                resultValue = 0;
            }

            return resultValue;
        }

        /// <summary>
        /// 计算给定多边形按指定距离外扩的轮廓点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> OuterPolygon(List<HyPoint2D> aPolygon, int aPointCount, double aDis)
        {
            // Offsets each edge outward by aDis and joins neighbouring offset edges at their
            // intersection. The vertices are first put in counterclockwise order, so the outside
            // always lies to the right of travel and one offset side serves every edge.
            bool isConterClock = MathCalcFunc.isConterClock(aPolygon);

            List<HyPoint2D> aPolygonTemp = new List<HyPoint2D>();

            if (isConterClock)
            {
                for (int i = 0; i < aPolygon.Count; i++)
                {
                    aPolygonTemp.Add(new HyPoint2D(aPolygon[i]));
                }
            }
            else
            {
                for (int i = aPolygon.Count - 1; i > -1; i--)
                {
                    aPolygonTemp.Add(new HyPoint2D(aPolygon[i]));
                }
            }

            // Output slots are allocated up front so vertex 0 can be written last, once the final
            // edge is known. aPointCount must not exceed the polygon's point count.
            List<HyPoint2D> outerPolygon = new List<HyPoint2D>(aPointCount);

            for (int i = 0; i < aPointCount; i++)
            {
                HyPoint2D center = new HyPoint2D();
                outerPolygon.Add(center);
            }

            HyLineSeg2D tempSeg1 = new HyLineSeg2D();
            HyLineSeg2D tempSeg2 = new HyLineSeg2D();
            HyLineSeg2D firSeg = new HyLineSeg2D();

            // tempSeg2 holds the previous offset edge and firSeg the first one. Vertex i (i ≥ 1)
            // is where the previous and current offset edges meet, and vertex 0 is where the last
            // and first meet. Example: the square (0,0), (10,0), (10,10), (0,10) offset by 1 gives
            // (-1,-1), (11,-1), (11,11), (-1,11).
            for (int i = 0; i < aPointCount; i++)
            {
                // 获得外轮廓线(包含起点，终点)，顶点已统一为逆时针
                if (i < aPointCount - 1)
                {
                    tempSeg1 = GetOuterLineSeg(aPolygonTemp[i], aPolygonTemp[i + 1], true, aDis);
                }
                else
                {
                    tempSeg1 = GetOuterLineSeg(aPolygonTemp[i], aPolygonTemp[0], true, aDis);
                }

                {
                    if (i == 0)
                    {
                        tempSeg2.EndPoint1 = tempSeg1.EndPoint1;
                        tempSeg2.EndPoint2 = tempSeg1.EndPoint2;

                        firSeg.EndPoint1 = tempSeg1.EndPoint1;
                        firSeg.EndPoint2 = tempSeg1.EndPoint2;
                    }
                    else
                    {
                        TGLine2D line1 = MathCalcFunc.MakeLine(tempSeg2.EndPoint1, tempSeg2.EndPoint2);
                        TGLine2D line2 = MathCalcFunc.MakeLine(tempSeg1.EndPoint1, tempSeg1.EndPoint2);

                        HyPoint2D interPoint = new HyPoint2D();

                        if (MathCalcFunc.LineIntersect(line1, line2, ref interPoint))
                        {
                            outerPolygon[i].X = interPoint.X;
                            outerPolygon[i].Y = interPoint.Y;

                        }
                        else
                        {
                            // When LineIntersect reports no crossing, the end of the previous
                            // offset edge is used for this vertex.
                            outerPolygon[i].X = tempSeg2.EndPoint2.X;
                            outerPolygon[i].Y = tempSeg2.EndPoint2.Y;
                        }
                    }

                    if (i == aPointCount - 1)
                    {
                        TGLine2D line1 = MathCalcFunc.MakeLine(tempSeg1.EndPoint1, tempSeg1.EndPoint2);
                        TGLine2D line2 = MathCalcFunc.MakeLine(firSeg.EndPoint1, firSeg.EndPoint2);

                        HyPoint2D interPoint = new HyPoint2D();

                        if (MathCalcFunc.LineIntersect(line1, line2, ref interPoint))
                        {
                            outerPolygon[0].X = interPoint.X;
                            outerPolygon[0].Y = interPoint.Y;
                        }
                        else
                        {
                            outerPolygon[0].X = tempSeg1.EndPoint2.X;
                            outerPolygon[0].Y = tempSeg1.EndPoint2.Y;
                        }
                    }

                    tempSeg2.EndPoint1 = tempSeg1.EndPoint1;
                    tempSeg2.EndPoint2 = tempSeg1.EndPoint2;
                }
            }

            return outerPolygon;
        }

        /// <summary>
        /// 将共面多边形分离出一定距离构成新的多边形，重载函数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyLoop OuterPolygon(HyLoop loop, double dist, double ep_zero = 1e-6)
        {
            // Turns the loop parallel to X-Y, offsets its vertices with the 2D overload, rebuilds
            // the segments at the rotated Z, and turns the result back. A null loop, a loop
            // without a plane, or a failed return rotation gives null. A zero dist Assigns the
            // loop to a fresh HyLoop.
            if (loop == null)
            {
                return null;
            }

            HyLoop outerLoop = new HyLoop();
            if (CompareValue(dist, 0, ep_zero) == 0)
            {
                outerLoop.Assign(loop);
            }
            else
            {
                var zVector = new System.Windows.Media.Media3D.Vector3D(0, 0, 1);

                var plane = loop.GetPlane(ep_zero);

                if (plane == null)
                {
                    return null;
                }

                var normalVector = plane.GetNormalVector();
                // theta is the tilt of the loop's normal from +Z, in radians.
                double theta = System.Windows.Media.Media3D.Vector3D.AngleBetween(normalVector, zVector) / 180 * Math.PI;
                var axisVector = System.Windows.Media.Media3D.Vector3D.CrossProduct(normalVector, zVector);
                // A loop already in XY gives no axis; it is turned about X by 0 or half a turn.
                if (CompareValue(axisVector.Length, 0, ep_zero) == 0)
                {
                    axisVector = new System.Windows.Media.Media3D.Vector3D(1, 0, 0);
                }
                HyLoop toXYLoop = new HyLoop();
                if (RotateByAxis(loop, axisVector, theta, ref toXYLoop, ep_zero))
                {
                    List<HyPoint2D> oriPoint2DList = new List<HyPoint2D>();
                    List<HyLineSeg3D> segList = toXYLoop.GetEdgeList();
                    // Only EndPoint1 of each edge is taken, so the edges must be in ring order,
                    // each one starting where the previous one ended.
                    for (int segCnt = 0; segCnt < segList.Count; segCnt++)
                    {
                        HyPoint2D tempPoint = new HyPoint2D(segList[segCnt].EndPoint1.X, segList[segCnt].EndPoint1.Y);
                        oriPoint2DList.Add(tempPoint);
                    }

                    List<HyPoint2D> outPoint2DList = OuterPolygon(oriPoint2DList, oriPoint2DList.Count, dist);

                    if (outPoint2DList != null)
                    {
                        // After the rotation every vertex has this Z, up to rounding, so the first
                        // vertex's value is reused for all offset points.
                        double zValue = segList[0].EndPoint1.Z;

                        toXYLoop.Clear();

                        for (int outPointCnt = 0; outPointCnt < outPoint2DList.Count; outPointCnt++)
                        {
                            HyLineSeg3D seg = new HyLineSeg3D();
                            seg.EndPoint1.SetCoordinate(outPoint2DList[outPointCnt].X, outPoint2DList[outPointCnt].Y, zValue);
                            if (outPointCnt == outPoint2DList.Count - 1)
                            {
                                seg.EndPoint2.SetCoordinate(outPoint2DList[0].X, outPoint2DList[0].Y, zValue);
                            }
                            else
                            {
                                seg.EndPoint2.SetCoordinate(outPoint2DList[outPointCnt + 1].X, outPoint2DList[outPointCnt + 1].Y, zValue);
                            }
                            toXYLoop.Add(seg, ep_zero);
                        }

                        // Rotating by the same angle about the negated axis undoes the first
                        // rotation. The rotated edges are added to the edge list of outerLoop,
                        // which starts empty here.
                        axisVector *= -1;
                        if (!RotateByAxis(toXYLoop, axisVector, theta, ref outerLoop, ep_zero))
                        {
                            outerLoop = null;
                        }
                    }
                }
            }
            return outerLoop;
        }

        /// <summary>
        /// 将共面多边形分离出一定距离构成新的多边形，要求顶点顺序为逆时针
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyPoint3D> OuterPolygon(IList<HyPoint3D> pointList, double dist, double ep_zero = 1e-6)
        {
            // Wraps the points into a closed HyLoop and defers to the loop overload. The result
            // holds EndPoint1 of each offset edge and is empty when the loop overload returns
            // null. A dist of 0 returns new points built from the inputs. A null list gives null.
            if (pointList == null)
            {
                return null;
            }

            List<HyPoint3D> outPntList = new List<HyPoint3D>();

            if (CompareValue(dist, 0, ep_zero) == 0)
            {
                for (int pointCnt = 0; pointCnt < pointList.Count; pointCnt++)
                {
                    outPntList.Add(new HyPoint3D(pointList[pointCnt]));
                }
            }
            else
            {
                HyLoop loop = new HyLoop();
                for (int pointCnt = 0; pointCnt < pointList.Count; pointCnt++)
                {
                    HyLineSeg3D tempSeg;
                    if (pointCnt == pointList.Count - 1)
                    {
                        tempSeg = new HyLineSeg3D(pointList[pointCnt], pointList[0]);
                    }
                    else
                    {
                        tempSeg = new HyLineSeg3D(pointList[pointCnt], pointList[pointCnt + 1]);
                    }
                    loop.Add(tempSeg, 1E-6);
                }

                HyLoop outPntLoop = OuterPolygon(loop, dist, ep_zero);

                if (outPntLoop != null)
                {
                    for (int i = 0; i < outPntLoop.Count; i++)
                    {
                        outPntList.Add(outPntLoop[i].EndPoint1);
                    }
                }
            }

            return outPntList;
        }

        /// <summary>
        /// 计算点到线段的最短距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double PointToSegDist(HyPoint2D point2D, HyLineSeg2D lineSeg2D)
        {
            return PointToSegDist(point2D.X, point2D.Y, lineSeg2D.EndPoint1.X, lineSeg2D.EndPoint1.Y, lineSeg2D.EndPoint2.X, lineSeg2D.EndPoint2.Y);
        }

        /// <summary>
        /// 计算点到线段的最短距离
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double PointToSegDist(double xx, double yy, double x1, double y1, double x2, double y2)
        {
            //点xx，yy到端点1的距离
            double d1 = Math.Sqrt((x1 - xx) * (x1 - xx) + (y1 - yy) * (y1 - yy));
            //点与端点1重合时返回-1
            if (d1 == 0)
            {
                return -1;
            }

            //点xx，yy到端点2的距离
            double d2 = Math.Sqrt((x2 - xx) * (x2 - xx) + (y2 - yy) * (y2 - yy));
            //点与端点2重合时返回-1
            if (d2 == 0)
            {
                return -1;
            }

            //线段距离
            double ld = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
            //两个端点重合时返回点到端点的距离
            if (ld == 0)
            {
                return d1;
            }

            // The method works from the nearer endpoint. ang1 is the direction of the segment
            // leaving that endpoint and ang2 the direction toward the point, both in [0, 2π).
            // Their difference, folded into [0, π], picks either the endpoint distance (beyond
            // 90°) or the perpendicular distance d·sin(ang).
            double td;

            // Example for this branch: the point (2,-4) and the segment (0,0)-(10,0) give d1 ≈
            // 4.472, ang1 = 0 and ang2 ≈ 5.176, folded to about 1.107. That is under 90°, so the
            // result is 4.472·sin(1.107) = 4.0.
            if (d1 < d2) //近端点为端点1
            {
                double ang1;
                if (y1 == y2)
                {
                    if (x1 < x2)
                    {
                        ang1 = 0;
                    }
                    else
                    {
                        ang1 = Math.PI;
                    }
                }
                else
                {
                    // Acos only returns [0, π], so a downward direction (y1 > y2) is mirrored to
                    // 2π - ang1. Ratios more than 1e-5 above 1 are clamped to 1 before Acos.
                    double temp = (x2 - x1) / ld;
                    if (temp - 1 > 0.00001)
                    {
                        temp = 1;
                    }

                    ang1 = Math.Acos(temp);
                    if (y1 > y2)
                    {
                        ang1 = 2 * Math.PI - ang1;
                    }
                }

                double temp2 = (xx - x1) / d1;
                if (temp2 - 1 > 0.00001)
                {
                    temp2 = 1;
                }

                double ang2 = Math.Acos(temp2);

                if (y1 > yy)
                {
                    ang2 = 2 * Math.PI - ang2;
                }

                //求出线段和线-点射线之间的夹角
                double ang = ang2 - ang1;
                if (ang < 0)
                {
                    ang = -ang;
                }

                //大于180度时，取夹角
                if (ang > Math.PI)
                {
                    ang = 2 * Math.PI - ang;
                }

                //大于90度时，点与该端点距离最短
                if (ang > Math.PI / 2)
                {
                    return d1;
                }

                //点到线段实际间距
                return d1 * Math.Sin(ang);
            }
            else//近端点为端点2
            {
                // Example for this branch: the point (5,3) and the segment (0,0)-(10,0) give equal
                // endpoint distances of √34, so this branch runs with ang1 = π and ang2 ≈ 2.601.
                // The folded difference is about 0.540, and √34·sin(0.540) = 3.0.
                double ang1;

                if (y1 == y2)
                {
                    if (x1 < x2)
                    {
                        ang1 = Math.PI;
                    }
                    else
                    {
                        ang1 = 0;
                    }
                }
                else
                {
                    double temp = (x1 - x2) / ld;
                    if (temp - 1 > 0.00001)
                    {
                        temp = 1;
                    }

                    ang1 = Math.Acos(temp);
                    if (y2 > y1)
                    {
                        ang1 = 2 * Math.PI - ang1;
                    }
                }

                double temp2 = (xx - x2) / d2;
                if (temp2 - 1 > 0.00001)
                {
                    temp2 = 1;
                }

                double ang2 = Math.Acos(temp2);

                if (y2 > yy)
                {
                    ang2 = 2 * Math.PI - ang2;
                }

                //求出线段和线-点射线之间的夹角
                double ang = ang2 - ang1;
                if(ang < 0)
                {
                    ang = -ang;
                }

                //大于180度时，取夹角
                if (ang > Math.PI)
                {
                    ang = 2 * Math.PI - ang;
                }

                //大于90度时，点与该端点距离最短
                if (ang > Math.PI / 2)
                {
                    return d2;
                }

                //点到线段实际间距
                return d2 * Math.Sin(ang);
            }
        }

        /// <summary>
        /// 将一系列空间点按通过原点的任意旋转轴旋转theta弧度
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RotateByAxis(List<HyPoint3D> oriPoints, System.Windows.Media.Media3D.Vector3D axisVector,
            double theta, List<HyPoint3D> rotatedPoints, double ep_zero = 1e-6)
        {
            // Rotates about an axis through the origin only, so points are never translated.
            // Vector3D is a struct, so normalising changes only this method's copy of the axis.
            // Null entries are skipped, so rotatedPoints can grow by fewer than oriPoints.Count,
            // and results are appended.
            if (oriPoints == null || rotatedPoints == null || CompareValue(axisVector.Length, 0, ep_zero) == 0)
            {
                return false;
            }

            axisVector.Normalize();

            double ux = axisVector.X;
            double uy = axisVector.Y;
            double uz = axisVector.Z;

            // Rotation matrix for a unit axis through the origin, turning the same way as
            // RotateByAxisCommon, so a normal n turned about n x Z by their angle points along Z.
            double rt00 = Math.Pow(ux, 2) + (1 - Math.Pow(ux, 2)) * Math.Cos(theta);
            double rt01 = ux * uy * (1 - Math.Cos(theta)) - uz * Math.Sin(theta);
            double rt02 = ux * uz * (1 - Math.Cos(theta)) + uy * Math.Sin(theta);
            double rt10 = ux * uy * (1 - Math.Cos(theta)) + uz * Math.Sin(theta);
            double rt11 = Math.Pow(uy, 2) + (1 - Math.Pow(uy, 2)) * Math.Cos(theta);
            double rt12 = uy * uz * (1 - Math.Cos(theta)) - ux * Math.Sin(theta);
            double rt20 = ux * uz * (1 - Math.Cos(theta)) - uy * Math.Sin(theta);
            double rt21 = uy * uz * (1 - Math.Cos(theta)) + ux * Math.Sin(theta);
            double rt22 = Math.Pow(uz, 2) + (1 - Math.Pow(uz, 2)) * Math.Cos(theta);

            // Index is carried over so callers can match each rotated point to its original.
            for (int pointCnt = 0; pointCnt < oriPoints.Count; pointCnt++)
            {
                HyPoint3D tempPoint = oriPoints[pointCnt];
                if (tempPoint != null)
                {
                    HyPoint3D newPoint = new HyPoint3D();
                    newPoint.X = rt00 * tempPoint.X + rt01 * tempPoint.Y + rt02 * tempPoint.Z;
                    newPoint.Y = rt10 * tempPoint.X + rt11 * tempPoint.Y + rt12 * tempPoint.Z;
                    newPoint.Z = rt20 * tempPoint.X + rt21 * tempPoint.Y + rt22 * tempPoint.Z;
                    newPoint.Index = tempPoint.Index;
                    rotatedPoints.Add(newPoint);
                }
            }

            return true;
        }

        /// <summary>
        /// 将一个共面的HyLoop按空间中任意旋转轴旋转#度，该轴通过直角坐标轴的原点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RotateByAxis(HyLoop hyLoop, System.Windows.Media.Media3D.Vector3D axisVector,
            double theta, ref HyLoop rotatedLoop, double ep_zero = 1e-6)
        {
            // rotatedLoop must be non-null; the rotated edges are appended to the list that its
            // GetEdgeList returns.
            if (hyLoop == null || rotatedLoop == null || CompareValue(axisVector.Length, 0, ep_zero) == 0)
            {
                return false;
            }

            if (!RotateByAxis(hyLoop.GetEdgeList(), axisVector, theta, rotatedLoop.GetEdgeList(), ep_zero))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 将一系列线段按空间中任意旋转轴旋转#度，该轴通过直角坐标轴的原点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RotateByAxis(List<HyLineSeg3D> oriSegList, System.Windows.Media.Media3D.Vector3D axisVector, double theta,
            List<HyLineSeg3D> rotatedSegList, double ep_zero = 1e-6)
        {
            // Both endpoints of each segment are rotated together and wrapped in a new segment
            // that uses the rotated points directly as its endpoints.
            if (oriSegList == null || rotatedSegList == null || CompareValue(axisVector.Length, 0, ep_zero) == 0)
            {
                return false;
            }
            axisVector.Normalize();
            List<HyPoint3D> oriPointList = new List<HyPoint3D>();
            List<HyPoint3D> newPointList = new List<HyPoint3D>();
            for (int segCnt = 0; segCnt < oriSegList.Count; segCnt++)
            {
                HyLineSeg3D tempSeg = oriSegList[segCnt];
                oriPointList.Clear();
                newPointList.Clear();
                oriPointList.Add(tempSeg.EndPoint1);
                oriPointList.Add(tempSeg.EndPoint2);
                if (RotateByAxis(oriPointList, axisVector, theta, newPointList, ep_zero))
                {
                    HyLineSeg3D newSeg = new HyLineSeg3D();
                    newSeg.EndPoint1 = newPointList[0];
                    newSeg.EndPoint2 = newPointList[1];
                    rotatedSegList.Add(newSeg);
                }
            }

            return true;
        }

        /// <summary>
        /// 将一系列空间点按空间中任意通过任意两个点的旋转轴，绕该轴旋转#度
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RotateByAxisCommon(List<HyPoint3D> oriPoints,
            HyPoint3D startlPoint, HyPoint3D endPoint, double theta, List<HyPoint3D> rotatedPoints, double ep_zero = 1e-6)
        {
            // Rotates about an arbitrary axis through startlPoint toward endPoint, right-handed,
            // by theta radians, using a 3×4 affine matrix. Null entries are skipped, Index is
            // carried over and results are appended.
            if (oriPoints == null || rotatedPoints == null || startlPoint == null || endPoint == null)
            {
                return false;
            }

            System.Windows.Media.Media3D.Vector3D axisVector = new System.Windows.Media.Media3D.Vector3D(
                endPoint.X - startlPoint.X, endPoint.Y - startlPoint.Y, endPoint.Z - startlPoint.Z);

            // Coinciding axis points are rejected by the check below. After normalising, a zero
            // vector has NaN components, and CompareValue reports its NaN length as equal to 0.
            axisVector.Normalize();

            if (CompareValue(axisVector.Length, 0, ep_zero) <= 0)
            {
                return false;
            }

            double ux = axisVector.X;
            double uy = axisVector.Y;
            double uz = axisVector.Z;

            double a = startlPoint.X;
            double b = startlPoint.Y;
            double c = startlPoint.Z;

            // The first three columns hold the same rotation as RotateByAxis, and rt03, rt13 and
            // rt23 add the translation that makes the axis pass through (a, b, c). Example: an
            // axis through (1,0,0) along +Z with theta = π/2 maps (2,0,0) to (1,1,0).
            double rt00 = ux * ux + (uy * uy + uz * uz) * Math.Cos(theta);
            double rt01 = ux * uy * (1 - Math.Cos(theta)) - uz * Math.Sin(theta);
            double rt02 = ux * uz * (1 - Math.Cos(theta)) + uy * Math.Sin(theta);
            double rt03 = (a * (uy * uy + uz * uz) - ux * (b * uy + c * uz)) * (1 - Math.Cos(theta)) + (b * uz - c * uy) * Math.Sin(theta);

            double rt10 = ux * uy * (1 - Math.Cos(theta)) + uz * Math.Sin(theta);
            double rt11 = uy * uy + (ux * ux + uz * uz) * Math.Cos(theta);
            double rt12 = uy * uz * (1 - Math.Cos(theta)) - ux * Math.Sin(theta);
            double rt13 = (b * (ux * ux + uz * uz) - uy * (a * ux + c * uz)) * (1 - Math.Cos(theta)) + (c * ux - a * uz) * Math.Sin(theta);

            double rt20 = ux * uz * (1 - Math.Cos(theta)) - uy * Math.Sin(theta);
            double rt21 = uy * uz * (1 - Math.Cos(theta)) + ux * Math.Sin(theta);
            double rt22 = uz * uz + (ux * ux + uy * uy) * Math.Cos(theta);
            double rt23 = (c * (ux * ux + uy * uy) - uz * (a * ux + b * uy)) * (1 - Math.Cos(theta)) + (a * uy - b * ux) * Math.Sin(theta);

            for (int pointCnt = 0; pointCnt < oriPoints.Count; pointCnt++)
            {
                HyPoint3D tempPoint = oriPoints[pointCnt];
                if (tempPoint != null)
                {
                    HyPoint3D newPoint = new HyPoint3D();
                    newPoint.X = rt00 * tempPoint.X + rt01 * tempPoint.Y + rt02 * tempPoint.Z + rt03;
                    newPoint.Y = rt10 * tempPoint.X + rt11 * tempPoint.Y + rt12 * tempPoint.Z + rt13;
                    newPoint.Z = rt20 * tempPoint.X + rt21 * tempPoint.Y + rt22 * tempPoint.Z + rt23;
                    newPoint.Index = tempPoint.Index;
                    rotatedPoints.Add(newPoint);
                }
            }

            return true;
        }

        /// <summary>
        /// 用旋转矩阵计算点绕固定点旋转后的坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HyPoint2D RotateByPoint(HyPoint2D point, HyPoint2D fixedPoint, double theta)
        {
            // Rotates the point about fixedPoint by theta radians, counterclockwise with Y up;
            // adding 2π leaves sin and cos unchanged. Example: (1,0) about (0,0) by π/2 gives
            // (0,1). Only TopIndex is carried over from the input point.
            HyPoint2D newPoint = new HyPoint2D();

            theta += Math.PI * 2;

            newPoint.TopIndex = point.TopIndex;
            newPoint.X = fixedPoint.X + (point.X - fixedPoint.X) * Math.Cos(theta) - (point.Y - fixedPoint.Y) * Math.Sin(theta);
            newPoint.Y = fixedPoint.Y + (point.X - fixedPoint.X) * Math.Sin(theta) + (point.Y - fixedPoint.Y) * Math.Cos(theta);

            return newPoint;
        }

        /// <summary>
        /// 精度为dec的四舍五入算法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double RoundTo(this double num, int dec)
        {
            // Values within 1e-10 of 0 return exactly 0. t = 10^-dec, so num·t brings the digit
            // being rounded onto the units place and dividing by t restores the scale: dec is the
            // power of ten to round to. Example: RoundTo(1234.5, 2) gives 12.345, rounded to 12,
            // then 1200; RoundTo(1.25, -1) gives 12.5, then 13, then 1.3.
            double newValue = num;
            if (Math.Abs(num).CompareTo(1e-10) <= 0)
            {
                return 0;
            }

            double t = Math.Pow(10.0, -dec);
            newValue = num * t;
            // Rounding is done on the magnitude, so halves go away from zero, and -2.5 with dec 0
            // becomes -3. The fraction is scaled by 1e7 and rounded before the half test, so a
            // fraction such as 0.49999999 left by binary rounding counts as a half.
            if (newValue < 0)
            {
                if (Math.Round((-newValue + Math.Truncate(newValue)) * 1e7) >= 5e6)
                {
                    newValue = -(Math.Truncate(-newValue) + 1) / t;
                }
                else
                {
                    newValue = -Math.Truncate(-newValue) / t;
                }
            }
            else
            {
                if (Math.Round((newValue - Math.Truncate(newValue)) * 1e7) >= 5e6)
                {
                    newValue = (Math.Truncate(newValue) + 1) / t;
                }
                else
                {
                    newValue = Math.Truncate(newValue) / t;
                }
            }

            return newValue;
        }

        /// <summary>
        /// 支持0值比较的版本，epsilon为0时取值为1E-16
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SameValue(this double a, double b, double epsilon)
        {
            // Inclusive test |a - b| ≤ epsilon. An epsilon of 0 becomes 1e-16, which for values
            // above about 1 is smaller than the gap between neighbouring doubles and so acts as an
            // exact comparison.
            if (epsilon == 0)
            {
                epsilon = 1E-16;
            }

            if (a > b)
            {
                return a - b <= epsilon;
            }
            else
            {
                return b - a <= epsilon;
            }
        }

        /// <summary>
        /// 计算sina和cosa的值，已知两点横纵坐标，点重合时返回sina为0，cosa为1
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SinCosA(double x1, double y1, double x2, double y2, out double sinA, out double cosA)
        {
            // sinA and cosA describe the direction from point 2 to point 1, because of the x1 - x2
            // order. The axis snap allows a tilt of up to about 0.57° (asin 0.01). Example: (0,0)
            // to (100, 0.5) gives sinA ≈ -0.005 and cosA ≈ -0.99999, which become exactly 0 and
            // -1.
            double length = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
            if (length == 0)
            {
                sinA = 0;
                cosA = 1;
                return;
            }
            sinA = (y1 - y2) / length;
            cosA = (x1 - x2) / length;

            //处理cosA和sinA值的精度问题，接近坐标轴方向时取正负一，常用于调整矩形的横纵坐标
            if (CompareValue(sinA, 0, 1e-2) == 0)
            {
                sinA = 0;
                if (cosA < 0)
                {
                    cosA = -1;
                }
                else
                {
                    cosA = 1;
                }
            }
            else if (CompareValue(cosA, 0, 1e-2) == 0)
            {
                cosA = 0;
                if (sinA < 0)
                {
                    sinA = -1;
                }
                else
                {
                    sinA = 1;
                }
            }
        }

        /// <summary>
        /// 全角转半角
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToDBC(string sbcStr, bool convSpecialSign = true)
        {
            //处理一些特殊符号的情况
            if (convSpecialSign)
            {
                // When convSpecialSign is true, '×' becomes '*' before the code shift. A null
                // string throws NullReferenceException.
                sbcStr = sbcStr.Replace('×', '*');
            }

            char[] c = sbcStr.ToCharArray();

            for (int i = 0; i < c.Length; i++)
            {
                // The character 12288 becomes 32, characters strictly between 65280 and 65375 are
                // shifted down by 65248, and every other character is kept as it is.
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                {
                    c[i] = (char)(c[i] - 65248);
                }
            }
            return new string(c);
        }

        /// <summary>
        /// 半角转全角
        /// </summary>       
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToSBC(string input, bool convSpecialSign = true)
        {
            // The reverse shift: 32 becomes 12288, and every code below 127 except 32, including
            // the codes below 32, is shifted up by 65248. A null string throws.
            char[] c = input.ToCharArray();

            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 32)
                {
                    c[i] = (char)12288;
                    continue;
                }
                if (c[i] < 127)
                {
                    c[i] = (char)(c[i] + 65248);
                }
            }

            return new string(c);
        }

        /// <summary>
        /// 数字转为汉字
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Digit2Chinese(int digit)
        {
            // Only Math.Abs(digit) is read, so the sign is dropped, and Math.Abs throws
            // OverflowException for int.MinValue. The reading is built digit by digit from the
            // left and then cleaned with string replacements.
            System.Collections.Generic.Dictionary<char, string> dicChar = new System.Collections.Generic.Dictionary<char, string>();
            #region 添加中文字符键值对

            dicChar.Add('0', "零");

            dicChar.Add('1', "一");

            dicChar.Add('2', "二");

            dicChar.Add('3', "三");

            dicChar.Add('4', "四");

            dicChar.Add('5', "五");

            dicChar.Add('6', "六");

            dicChar.Add('7', "七");

            dicChar.Add('8', "八");

            dicChar.Add('9', "九");

            #endregion

            System.Collections.Generic.Dictionary<int, string> dicDW = new System.Collections.Generic.Dictionary<int, string>();

            #region 添加单位键值对

            dicDW.Add(1, string.Empty);

            dicDW.Add(2, "十");

            dicDW.Add(3, "百");

            dicDW.Add(4, "千");

            dicDW.Add(5, "万");

            dicDW.Add(6, "亿");

            #endregion

            System.Text.StringBuilder sbInt = new System.Text.StringBuilder();

            string intStr = Math.Abs(digit).ToString();

            int intCount = intStr.Length;

            for (int i = 0; i < intCount; i++)
            {
                sbInt.Append(dicChar[intStr[i]]);

                // A position i from the left stands for 10^(intCount-i-1). remainder picks 十/百/千
                // inside a group of four. When remainder is 1 at a group boundary, 万 or 亿 is
                // added. Example: 12 → 一十二, and then the leading 一 is removed. A zero digit
                // takes no unit.
                int quotient = (intCount - i) / 4;

                int remainder = (intCount - i) % 4;

                if (intStr[i] != '0')
                {
                    sbInt.Append(dicDW[remainder == 0 ? 4 : remainder]);
                }

                if (quotient > 0 && remainder == 1)
                {
                    sbInt.Append(dicDW[quotient + 4]);
                }
            }

            // Example: 1200 builds 一千二百零零. The doubled 零 merges to 一千二百零, and the trailing 零 is
            // then removed, giving 一千二百.
            string result = sbInt.ToString();

            // At this point only the values 10 to 19 give a three-character string starting with
            // 一. This includes 10, which reads 一十零, becomes 十零 and ends as 十 once the trailing 零
            // is removed.
            if (result.Length == 3 && result.StartsWith("一"))
            {
                result = result.Remove(0, 1);
            }

            // A run of zeros reads as one 零, and none before 万 or 亿, nor 万 right after 亿: 1000 → 一千,
            // 105 → 一百零五.
            while (result.Contains("零零"))
            {
                result = result.Replace("零零", "零");
            }
            result = result.Replace("零万", "万").Replace("零亿", "亿").Replace("亿万", "亿");

            // A trailing 零 is removed.
            if (result.EndsWith("零"))
            {
                result = result.Remove(result.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// 汉字转为数字
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int Chinese2Digit(string numStr)
        {
            System.Collections.Generic.Dictionary<char, int> dicNum = new System.Collections.Generic.Dictionary<char, int>();

            #region 加入字与数字对应

            dicNum.Add('零', 0);

            dicNum.Add('一', 1);

            dicNum.Add('二', 2);

            dicNum.Add('三', 3);

            dicNum.Add('四', 4);

            dicNum.Add('五', 5);

            dicNum.Add('六', 6);

            dicNum.Add('七', 7);

            dicNum.Add('八', 8);

            dicNum.Add('九', 9);

            #endregion

            System.Collections.Generic.Dictionary<char, int> dicUnit = new System.Collections.Generic.Dictionary<char, int>();

            #region 加入单位

            dicUnit.Add('十', 10);

            dicUnit.Add('百', 100);

            dicUnit.Add('千', 1000);

            dicUnit.Add('万', 10000);

            dicUnit.Add('亿', 100000000);

            #endregion

            // largestUnit holds the largest unit seen so far. A unit larger than any before multiplies
            // everything accumulated (e.g. 十二万 → (12)×10000 = 120000); a smaller unit only scales
            // the last digit (二百三十 → 200 + 30).
            int largestUnit = -1;
            // bit starts at 1, so a leading unit with no digit before it counts as one of that
            // unit. Example: in 十五, 十 gives (0 + 1)·10 = 10, and then 五, being the last character,
            // adds 5, giving 15.
            int bit = 1;
            int sum = 0;
            int unit;
            for (int i = 0; i < numStr.Length; i++)
            {
                // A digit waits in bit until a unit uses it; only a digit at the very end of the
                // string is added directly. Example: 三百零五 sets bit to 3, 百 makes sum 300, 零 sets
                // bit to 0, and 五 is last, so the sum is 305. An empty string gives 0.
                if (dicNum.TryGetValue(numStr[i], out int numValue))
                {
                    bit = numValue;
                    if (i == numStr.Length - 1)
                    {
                        sum += bit;
                    }
                }
                else if (dicUnit.TryGetValue(numStr[i], out unit))
                {
                    if (largestUnit < unit)
                    {
                        sum = (sum + bit) * unit;
                        largestUnit = unit;
                    }
                    else
                    {
                        sum += bit * unit;
                    }
                    bit = 0;
                }
                else
                {
                    // Any character that is neither a digit nor a unit makes the whole result
                    // int.MinValue.
                    return int.MinValue;
                }
            }
            return sum;
        }

        /// <summary>
        /// 数字转为汉字
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SimpleDigit2Chinese(int digit)
        {
            // Maps each decimal digit of the absolute value to one character, with no units, so
            // 305 becomes 三〇五. Math.Abs throws OverflowException for int.MinValue.
            System.Collections.Generic.Dictionary<char, char> dicChar = new System.Collections.Generic.Dictionary<char, char>();

            #region 添加中文字符键值对

            dicChar.Add('0', '〇');
            dicChar.Add('1', '一');
            dicChar.Add('2', '二');
            dicChar.Add('3', '三');
            dicChar.Add('4', '四');
            dicChar.Add('5', '五');
            dicChar.Add('6', '六');
            dicChar.Add('7', '七');
            dicChar.Add('8', '八');
            dicChar.Add('9', '九');

            #endregion

            System.Text.StringBuilder sbInt = new System.Text.StringBuilder();

            string intStr = Math.Abs(digit).ToString();

            int intCount = intStr.Length;

            for (int i = 0; i < intCount; i++)
            {
                if (dicChar.TryGetValue(intStr[i], out char specialChar))
                {
                    sbInt.Append(specialChar);
                }
                else
                {
                    return string.Empty;
                }
            }

            return sbInt.ToString();
        }

        /// <summary>
        /// 汉字转为数字
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int SimpleChinese2Digit(string numStr)
        {
            // Converts each character back to its digit and parses the resulting decimal string.
            // An unknown character returns int.MinValue immediately.
            System.Collections.Generic.Dictionary<char, int> dicNum = new System.Collections.Generic.Dictionary<char, int>();

            #region 加入字与数字对应

            dicNum.Add('〇', 0);
            dicNum.Add('一', 1);
            dicNum.Add('二', 2);
            dicNum.Add('三', 3);
            dicNum.Add('四', 4);
            dicNum.Add('五', 5);
            dicNum.Add('六', 6);
            dicNum.Add('七', 7);
            dicNum.Add('八', 8);
            dicNum.Add('九', 9);

            #endregion

            int intNum = int.MinValue;

            System.Text.StringBuilder sbNum = new System.Text.StringBuilder();

            for (int i = 0; i < numStr.Length; i++)
            {
                if (dicNum.TryGetValue(numStr[i], out int charInt))
                {
                    sbNum.Append(charInt);
                }
                else
                {
                    return int.MinValue;
                }
            }

            // int.TryParse sets intNum to 0 when parsing fails, so an empty string or a value
            // beyond the int range gives 0, not int.MinValue.
            int.TryParse(sbNum.ToString(), out intNum);

            return intNum;
        }

        /// <summary>
        /// 删除游离点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeltIsolatedPoint(List<HyPoint2D> topPointList)
        {
            // Repeatedly prunes graph points that cannot lie on a closed loop. A point with one
            // neighbour is removed and unlinked from that neighbour, and a point with none is
            // removed. Each removal restarts the scan, so taking away one dead end exposes the
            // next one along a dangling chain.
            if (topPointList == null || topPointList.Count == 0)
            {
                return;
            }

            bool hasPointDel;
            do
            {
                hasPointDel = false;
                for (int i = topPointList.Count - 1; i >= 0; i--)
                {
                    HyPoint2D hlPoint = topPointList[i];

                    if (hlPoint.TopologyList.Count == 1)
                    {
                        hasPointDel = true;
                        int oriTopIndex = hlPoint.TopologyList[0];
                        for (int j = topPointList.Count - 1; j >= 0; j--)
                        {
                            HyPoint2D tempPoint = topPointList[j];

                            // The neighbour is found by TopIndex. If unlinking leaves it with no
                            // links, it is removed as well. Only the TopologyList index lists are
                            // edited; the TopPointList references built earlier stay as they are.
                            if (tempPoint.TopIndex == oriTopIndex)
                            {
                                tempPoint.TopologyList.Remove(hlPoint.TopIndex);
                                if (tempPoint.TopologyList.Count == 0)
                                {
                                    topPointList.Remove(tempPoint);
                                }

                                topPointList.Remove(hlPoint);
                                break;
                            }
                        }
                        break;
                    }

                    if (hlPoint.TopologyList.Count == 0)
                    {
                        hasPointDel = true;
                        topPointList.Remove(hlPoint);
                        break;
                    }
                }
            }
            while (hasPointDel);
        }

        /// <summary>
        /// 从一群散点构成的拓扑图中提取最大的封闭多边形
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool GetMaxOuterLoopPoints(List<HyPoint2D> topPointList,
            List<HyPoint2D> outerPointList, double ep_zero = 1e-6)
        {
            // Walks one boundary starting at topPointList[0], the first point in HyPoint2D's sort
            // order. At each point it moves to the neighbour chosen below and stops when the walk
            // returns to the start. The first point is added at once and stays unless the walk
            // fails.
            if (topPointList == null || outerPointList == null || topPointList.Count < 3)
            {
                return false;
            }

            bool succeed = false;

            HyPoint2D firPoint = topPointList[0];
            outerPointList.Add(firPoint);

            HyPoint2D presPoint = firPoint;
            HyPoint2D prePoint = firPoint;
            HyPoint2D bestPoint = null;
            // The starting "way back" direction is -X, as if the walk had arrived from the left.
            Vector preVector = new Vector(-1, 0);

            Vector resVector = new Vector(0, 0);

            while (true)
            {
                if (presPoint.TopologyList.Count <= 1)
                {
                    break;
                }

                double angleTemp = double.MinValue;

                bestPoint = null;

                foreach (HyPoint2D preTopPoint in presPoint.TopPointList)
                {
                    if (preTopPoint.TopIndex != prePoint.TopIndex)
                    {
                        resVector.X = preTopPoint.X - presPoint.X;
                        resVector.Y = preTopPoint.Y - presPoint.Y;
                        // CalcAngle measures from the candidate direction to the way back, in [0,
                        // 360). The largest value is the sharpest right-hand turn, which keeps the
                        // walk on the outer boundary and lists it counterclockwise with Y up.
                        // Example: at the start, with the way back (-1,0), candidate offsets (1,1)
                        // and (1,-1) give 135 and 225, so (1,-1) is taken.
                        double calAngle = MathCalcFunc.CalcAngle(resVector, preVector);
                        if (CompareValue(calAngle, angleTemp, ep_zero) > 0)
                        {
                            angleTemp = calAngle;
                            bestPoint = preTopPoint;
                        }
                    }
                }

                if (bestPoint != null)
                {
                    // Success requires returning to the first point. A dead end (one link or
                    // fewer) or no usable neighbour ends the walk as a failure, and the partial
                    // list is cleared.
                    if (bestPoint.TopIndex == firPoint.TopIndex)
                    {
                        succeed = true;
                        break;
                    }

                    outerPointList.Add(bestPoint);

                    prePoint = presPoint;
                    presPoint = bestPoint;
                    preVector.X = prePoint.X - presPoint.X;
                    preVector.Y = prePoint.Y - presPoint.Y;
                }
                else
                {
                    break;
                }
            }

            if (!succeed)
            {
                outerPointList.Clear();
            }

            return (outerPointList.Count > 0);
        }

        /// <summary>
        /// 得到起止点的外轮廓线段
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static HyLineSeg2D GetOuterLineSeg(HyPoint2D startPoint, HyPoint2D endPoint, bool isConterClock, double aDis)
        {
            // Offsets one edge by aDis: GetFourPoints with width 2·aDis gives the rectangle around
            // the edge, and corners 1-2 lie right of travel while corners 0-3 lie left of it.
            // Example: for (0,0)→(10,0) and aDis 1, corners 1-2 are (0,-1) and (10,-1). TopIndex
            // values are carried over from the edge's points.
            HyLineSeg2D outerLineSeg = new HyLineSeg2D();
            List<HyPoint2D> fourPoints = MathCalcFunc.GetFourPoints(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, aDis * 2);

            if (isConterClock)
            {
                outerLineSeg.EndPoint1.X = fourPoints[1].X;
                outerLineSeg.EndPoint1.Y = fourPoints[1].Y;
                outerLineSeg.EndPoint1.TopIndex = startPoint.TopIndex;

                outerLineSeg.EndPoint2.X = fourPoints[2].X;
                outerLineSeg.EndPoint2.Y = fourPoints[2].Y;
                outerLineSeg.EndPoint2.TopIndex = endPoint.TopIndex;
            }
            else
            {
                outerLineSeg.EndPoint1.X = fourPoints[0].X;
                outerLineSeg.EndPoint1.Y = fourPoints[0].Y;
                outerLineSeg.EndPoint1.TopIndex = startPoint.TopIndex;

                outerLineSeg.EndPoint2.X = fourPoints[3].X;
                outerLineSeg.EndPoint2.Y = fourPoints[3].Y;
                outerLineSeg.EndPoint2.TopIndex = endPoint.TopIndex;
            }
            return outerLineSeg;
        }

        /// <summary>
        /// 求空间点和空间线段的射线关系的函数，基于X-Y坐标求射线关系
        /// 点在线段上返回-1，射线与线段不相交返回0，相交返回1
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int RayToSeg(HyPoint3D point, HyLineSeg3D seg, double ep_zero = 1e-6)
        {
            // Casts a ray from the point toward -X on X and Y only. It returns 1 for a crossing at
            // or left of the point, 0 for none, and -1 when the point lies on the segment.
            double x1, x2, y1, y2;

            if (CompareValue(seg.EndPoint1.X, seg.EndPoint2.X, ep_zero) < 0)
            {
                x1 = seg.EndPoint1.X;
                x2 = seg.EndPoint2.X;
            }
            else
            {
                x1 = seg.EndPoint2.X;
                x2 = seg.EndPoint1.X;
            }

            if (CompareValue(seg.EndPoint1.Y, seg.EndPoint2.Y, ep_zero) < 0)
            {
                y1 = seg.EndPoint1.Y;
                y2 = seg.EndPoint2.Y;
            }
            else
            {
                y1 = seg.EndPoint2.Y;
                y2 = seg.EndPoint1.Y;
            }

            // Quick rejection: the whole segment lies to the right of the point, or entirely above
            // or below it.
            if (CompareValue(point.X, x1, ep_zero) < 0 || CompareValue(point.Y, y1, ep_zero) < 0 || CompareValue(point.Y, y2, ep_zero) > 0)
            {
                return 0;
            }

            // A horizontal segment never counts as a crossing. The point lies on it when its X
            // falls within the segment's X range; otherwise the result is 0.
            if (CompareValue(y1, y2, ep_zero) == 0)
            {
                if (CompareValue(point.X, x1, ep_zero) < 0 || CompareValue(point.X, x2, ep_zero) > 0)
                {
                    return 0;
                }
                return -1;
            }

            // X of the segment at the point's height, interpolated from EndPoint1. A crossing at
            // the lower end's height returns 0, so a vertex counts only for the edge it tops. A
            // pass-through vertex then counts once, a peak twice and a valley zero times, keeping
            // the parity right.
            int compareX = CompareValue(seg.EndPoint1.X +
                (point.Y - seg.EndPoint1.Y) * (seg.EndPoint2.X - seg.EndPoint1.X) / (seg.EndPoint2.Y - seg.EndPoint1.Y), point.X, ep_zero);

            if (compareX > 0 || CompareValue(point.Y, y1, ep_zero) == 0)
            {
                return 0;
            }

            if (compareX == 0)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 求二维点和二维线段的射线关系的函数
        /// 点在线段上返回-1，射线与线段不相交返回0，相交返回1
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int RayToSeg(HyPoint2D point, HyLineSeg2D seg, double ep_zero = 1e-6)
        {
            //为了统一使用接口，需要把二维坐标转换成三维坐标
            var oriPoint = new HyPoint3D(point.X, point.Y, 0);
            var endPoint1 = new HyPoint3D(seg.EndPoint1.X, seg.EndPoint1.Y, 0);
            var endPoint2 = new HyPoint3D(seg.EndPoint2.X, seg.EndPoint2.Y, 0);
            var tempSeg = new HyLineSeg3D(endPoint1, endPoint2);

            return RayToSeg(oriPoint, tempSeg, ep_zero);
        }

        /// <summary>
        /// 通过共点的直线获得垂直的直线
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TGLine3D GetApeakLineWhitPoint(TGLine3D srcLine, HyPoint3D point3D)
        {
            // Builds a line through point3D whose (l, m) is perpendicular to srcLine's (l, m) in
            // XY, so l·l' + m·m' = 0. Components within 0.01 of 0 select an axis direction
            // instead. Example: a source direction of (2, 4) gives (1, -0.5), since 2·1 + 4·(-0.5)
            // = 0.
            TGLine3D line;
            line = new TGLine3D();
            if (CompareValue(srcLine.l, 0, 1e-2) == 0)
            {
                line.m = 0;
                line.l = 1;
            }
            else if (CompareValue(srcLine.m, 0, 1e-2) == 0)
            {
                line.l = 0;
                line.m = 1;
            }
            else
            {
                line.l = 1;
                line.m = -(line.l * srcLine.l) / srcLine.m;
            }

            line.SetFixedPoint(point3D.X, point3D.Y, point3D.Z);

            return line;
        }

        /// <summary>
        /// 将空间坐标围成的线段按顺序转化为共面围网，最好将线段规范化，转为顺时针逆时针，HyLineSeg3D会自动调整，为此增加了一个精度参数ep_point
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyLoop> GetLoops(List<HyLineSeg3D> segList, double ep_zero = 0.0001, double ep_point = 0.01)
        {
            // Fixes a plane from the first segment and the first later endpoint that is not
            // collinear with it. It then turns all segments parallel to X-Y, extracts loops with
            // the 2D overload and turns each loop back. Fewer than three segments, or all points
            // collinear, give null.
            if (segList == null || segList.Count < 3)
            {
                return null;
            }
            List<HyLoop> loopList = new List<HyLoop>();

            System.Windows.Media.Media3D.Vector3D zVector = new System.Windows.Media.Media3D.Vector3D(0, 0, 1);

            HyPoint3D tempPoint1 = segList[0].EndPoint1;
            HyPoint3D tempPoint2 = segList[0].EndPoint2;
            HyPoint3D tempPoint3 = null;

            for (int i = 1; i < segList.Count; i++)
            {
                HyPoint3D tPoint = segList[i].EndPoint1;
                if (!CheckCollinear(tempPoint1, tempPoint2, tPoint, ep_zero))
                {
                    tempPoint3 = tPoint;
                    break;
                }

                tPoint = segList[i].EndPoint2;
                if (!CheckCollinear(tempPoint1, tempPoint2, tPoint, ep_zero))
                {
                    tempPoint3 = tPoint;
                    break;
                }
            }

            if (tempPoint3 == null)
            {
                return null;
            }

            HyPlane plane = new HyPlane();
            if (!MakePlane(tempPoint1, tempPoint2, tempPoint3, out plane))
            {
                return null;
            }

            System.Windows.Media.Media3D.Vector3D normalVector = plane.GetNormalVector();
            //首先将面旋转至X-Y平面
            double theta = System.Windows.Media.Media3D.Vector3D.AngleBetween(normalVector, zVector) / 180 * Math.PI;
            System.Windows.Media.Media3D.Vector3D axisVector =
                System.Windows.Media.Media3D.Vector3D.CrossProduct(normalVector, zVector);

            List<HyLineSeg3D> rotatedSegList = new List<HyLineSeg3D>();
            // RotateByAxis fails for a zero axis, which happens when the plane is already
            // horizontal (normal along ±Z), and the segments are then used unrotated.
            if (!RotateByAxis(segList, axisVector, theta, rotatedSegList, ep_zero))
            {
                foreach (HyLineSeg3D seg in segList)
                {
                    HyLineSeg3D copySeg = new HyLineSeg3D(seg);
                    rotatedSegList.Add(copySeg);
                }
            }

            // After rotation all points share this Z. The 2D loops come back at Z = 0 and are
            // moved up by it before the reverse rotation.
            double zValue = rotatedSegList[0].EndPoint1.Z;
            List<HyLineSeg2D> tempSegList = new List<HyLineSeg2D>();
            foreach (HyLineSeg3D seg in rotatedSegList)
            {
                HyLineSeg2D tempSeg = new HyLineSeg2D();
                tempSeg.EndPoint1.X = seg.EndPoint1.X;
                tempSeg.EndPoint1.Y = seg.EndPoint1.Y;
                tempSeg.EndPoint2.X = seg.EndPoint2.X;
                tempSeg.EndPoint2.Y = seg.EndPoint2.Y;
                tempSegList.Add(tempSeg);
            }
            List<HyLoop> rotatedLoopList = GetLoops(tempSegList, ep_zero, ep_point);

            if (rotatedLoopList != null && rotatedLoopList.Count > 0)
            {
                //将围网数组旋转回原平面,旋转轴做相反处理
                axisVector *= -1;

                foreach (HyLoop loop in rotatedLoopList)
                {
                    loop.Move(0, 0, zValue);
                    rotatedSegList.Clear();
                    // If the reverse rotation fails (again the horizontal case), the moved loop is
                    // already in place and is kept as it is.
                    if (RotateByAxis(loop.GetEdgeList(), axisVector, theta, rotatedSegList, ep_zero))
                    {
                        loop.Clear();
                        loop.AddRange(rotatedSegList);
                    }
                    loopList.Add(loop);
                }
            }
            return loopList;
        }

        /// <summary>
        /// 将二维坐标围成的线段按顺序转化为共面围网，最好将线段规范化，转为顺时针逆时针，HyLineSeg2D会自动调整，为此增加了一个精度参数ep_point
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<HyLoop> GetLoops(List<HyLineSeg2D> lineSegList, double ep_zero = 0.0001, double ep_point = 0.01)
        {
            // Rewrites lineSegList in place, then repeatedly walks the current outer boundary and
            // removes its points from the graph, so each round finds another loop. Stops at the
            // first walk that fails.
            List<HyLoop> loopList = new List<HyLoop>();
            List<HyPoint2D> resultList = new List<HyPoint2D>();
            //删除非法对象
            DeltUnvalidLineSeg(lineSegList, ep_zero, ep_point);
            //断开相交的线段
            BreakInterSegment(lineSegList, ep_zero, ep_point);

            List<HyPoint2D> topPointList = new List<HyPoint2D>();

            BuildTopologyRelation(lineSegList, topPointList, ep_point);

            //删除游离点
            DeltIsolatedPoint(topPointList);

            while (true)
            {
                resultList.Clear();

                if (!GetMaxOuterLoopPoints(topPointList, resultList, ep_zero))
                {
                    break;
                }

                HyLoop newLoop = new HyLoop();
                for (int i = 0; i < resultList.Count; i++)
                {
                    HyPoint2D point1 = resultList[i];
                    HyPoint2D point2;
                    if (i == resultList.Count - 1)
                    {
                        point2 = resultList[0];
                    }
                    else
                    {
                        point2 = resultList[i + 1];
                    }

                    HyLineSeg3D seg = new HyLineSeg3D();
                    seg.EndPoint1.X = point1.X;
                    seg.EndPoint1.Y = point1.Y;
                    seg.EndPoint1.Z = 0;
                    seg.EndPoint2.X = point2.X;
                    seg.EndPoint2.Y = point2.Y;
                    seg.EndPoint2.Z = 0;

                    newLoop.Add(seg, ep_zero);

                    // Removing a walked point from topPointList keeps the next walk from starting
                    // there.
                    topPointList.Remove(point1);
                }

                // Only loops that HyLoop reports closed within 0.0001 are kept. An open loop is
                // dropped, but its points stay removed.
                if (newLoop.Closed(0.0001))
                {
                    loopList.Add(newLoop);
                }
            }

            return loopList;
        }

        /// <summary>
        /// 删除群组线段集合中的非法段，目前是重复段
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeltUnvalidLineSeg(List<HyLineSeg2D> lineSegList, double ep_zero = 1e-6,
            double ep_point = 0.001)
        {
            // Builds a new list and writes it back into lineSegList. Exact duplicates and segments
            // lying on a kept one are dropped, a kept segment lying on the new one is replaced by
            // it, and partially overlapping ones are merged into the new segment.
            if (lineSegList == null)
            {
                return;
            }

            List<HyLineSeg2D> tempList = new List<HyLineSeg2D>();

            for (int i = 0; i < lineSegList.Count; i++)
            {
                HyLineSeg2D seg = lineSegList[i];
                if (tempList.Count == 0)
                {
                    tempList.Add(seg);
                    continue;
                }

                bool addSeg = true;
                // Walks the kept list backward, so Remove calls do not disturb the indexes still
                // to be visited.
                for (int j = tempList.Count - 1; j >= 0; j--)
                {
                    HyLineSeg2D tempSeg = tempList[j];
                    OverlapType result = CalcOverlapType(seg, tempSeg, ep_zero, ep_point);
                    if (result == OverlapType.otEntire)
                    {
                        addSeg = false;
                        break;
                    }
                    else if (result == OverlapType.otPartial)
                    {
                        //将tempSeg合并，然后删除tempSeg，再将此段添加到数组中
                        seg.Merge(tempSeg);
                        tempList.Remove(tempSeg);
                    }
                    else if (result == OverlapType.otFirOnSec)
                    {
                        addSeg = false;
                        break;
                    }
                    else if (result == OverlapType.otSecOnFir)
                    {
                        tempList.Remove(tempSeg);
                    }
                }

                if (addSeg)
                {
                    tempList.Add(seg);
                }
            }

            lineSegList.Clear();
            lineSegList.AddRange(tempList);
        }

        /// <summary>
        /// 将群组线段集合中相交的线段断开，分为两段
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void BreakInterSegment(List<HyLineSeg2D> lineSegList, double ep_zero = 1e-6,
            double ep_point = 0.001)
        {
            // Checks each new segment against the already processed ones. A crossing inside an
            // earlier segment splits that segment, and every crossing is also recorded as a cut
            // point of the new one. The new segment is then cut at its recorded points after they
            // are sorted and near duplicates are merged.
            if (lineSegList == null)
            {
                return;
            }

            List<HyLineSeg2D> tempList = new List<HyLineSeg2D>();

            for (int i = 0; i < lineSegList.Count; i++)
            {
                HyLineSeg2D curSeg = lineSegList[i];

                List<HyPoint2D> pointList = new List<HyPoint2D>();
                pointList.Add(new HyPoint2D(curSeg.EndPoint1));
                pointList.Add(new HyPoint2D(curSeg.EndPoint2));

                for (int j = tempList.Count - 1; j >= 0; j--)
                {
                    HyLineSeg2D tempSeg = tempList[j];
                    HyPoint2D interPoint = new HyPoint2D();
                    if (Intersect(curSeg, tempSeg, ref interPoint, ep_zero, ep_point))
                    {
                        // A crossing at an earlier segment's endpoint needs no split there.
                        if (!CheckIsSamePoint(interPoint, tempSeg.EndPoint1, ep_point) &&
                            !CheckIsSamePoint(interPoint, tempSeg.EndPoint2, ep_point))
                        {
                            // The earlier segment keeps its first part, with EndPoint2 moved to
                            // the crossing, and the second part is appended. Appended pieces are
                            // not checked against the current segment, because j walks down from
                            // the count taken before they were added.
                            HyLineSeg2D newSeg = new HyLineSeg2D(interPoint, tempSeg.EndPoint2);
                            tempSeg.EndPoint2.Assign(interPoint);
                            tempList.Add(newSeg);
                        }
                        pointList.Add(interPoint);
                    }
                }

                if (pointList.Count > 2)
                {
                    foreach (HyPoint2D tempP in pointList)
                    {
                        tempP.CompareEP = ep_point;
                    }
                    DelRepeatedPoints(pointList, ep_point);

                    if (pointList.Count > 2)
                    {
                        // Consecutive cut points become the pieces that replace curSeg. Example:
                        // if the sort orders them along the segment, (0,0)-(10,0) crossed at (4,0)
                        // becomes (0,0)-(4,0) and (4,0)-(10,0).
                        for (int pCnt = 0; pCnt < pointList.Count - 1; pCnt++)
                        {
                            HyLineSeg2D newSeg = new HyLineSeg2D(pointList[pCnt], pointList[pCnt + 1]);
                            tempList.Add(newSeg);
                        }
                    }
                    else
                    {
                        tempList.Add(curSeg);
                    }
                }
                else
                {
                    tempList.Add(curSeg);
                }
            }

            lineSegList.Clear();
            lineSegList.AddRange(tempList);
        }

        /// <summary>
        /// 建立线段数组的拓扑关系
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void BuildTopologyRelation(List<HyLineSeg2D> lineSegList, List<HyPoint2D> topPointList, double ep_point = 0.001)
        {
            // Turns the segments into a graph. Endpoints that compare equal, after CompareEP is
            // set to ep_point, share one TopIndex, and each segment links its two TopIndex values.
            // One representative point per TopIndex goes into topPointList, carrying the merged
            // link list and direct references in TopPointList.
            if (lineSegList == null || topPointList == null || lineSegList.Count == 0)
            {
                return;
            }

            List<HyPoint2D> pointList = new List<HyPoint2D>();

            foreach (HyLineSeg2D seg in lineSegList)
            {
                pointList.Add(seg.EndPoint1);
                pointList.Add(seg.EndPoint2);
            }

            pointList.Sort();

            // Indexes are handed out in sorted order from 0, and a point equal to its predecessor
            // shares the predecessor's index. The representatives are therefore added in index
            // order, and topPointList[k] has TopIndex k.
            int tIndex = 1;
            pointList[0].TopIndex = 0;
            for (int i = 1; i < pointList.Count; i++)
            {
                HyPoint2D tempPoint1 = pointList[i];
                HyPoint2D tempPoint2 = pointList[i - 1];
                tempPoint1.CompareEP = ep_point;

                if (tempPoint1.CompareTo(tempPoint2) == 0)
                {
                    tempPoint1.TopIndex = tempPoint2.TopIndex;
                }
                else
                {
                    tempPoint1.TopIndex = tIndex;
                    tIndex++;
                }
            }

            //将每条线段两端的拓扑点关联起来
            foreach (HyLineSeg2D seg in lineSegList)
            {
                // A segment whose two ends share one TopIndex adds no link.
                if (seg.EndPoint1.TopIndex != seg.EndPoint2.TopIndex)
                {
                    seg.EndPoint1.TopologyList.Add(seg.EndPoint2.TopIndex);
                    seg.EndPoint2.TopologyList.Add(seg.EndPoint1.TopIndex);
                }
            }

            //构建顶点图，并建立索引

            HyPoint2D firPoint = pointList[0];
            topPointList.Add(firPoint);

            for (int i = 1; i < pointList.Count; i++)
            {
                HyPoint2D curPoint = pointList[i];

                // The first point of each run of equal points is the representative, and links
                // from the run's other points are merged into it without duplicates.
                if (curPoint.TopIndex == firPoint.TopIndex)
                {
                    foreach (var topPointIndex in curPoint.TopologyList)
                    {
                        if (!firPoint.TopologyList.Contains(topPointIndex))
                        {
                            firPoint.TopologyList.Add(topPointIndex);
                        }
                    }
                }
                else
                {
                    firPoint = curPoint;
                    topPointList.Add(firPoint);
                }
            }

            // Because TopIndex k is entry k of topPointList, each link index converts directly
            // into a neighbour reference.
            foreach (HyPoint2D tempPoint in topPointList)
            {
                foreach (int index in tempPoint.TopologyList)
                {
                    try
                    {
                        tempPoint.TopPointList.Add(topPointList[index]);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }
    }
}
