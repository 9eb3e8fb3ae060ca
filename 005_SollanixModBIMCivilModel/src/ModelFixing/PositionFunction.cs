/*
 * Provides 2D geometry tests on System.Windows.Point values: distance, point on segment, segment
 * crossing, point in polygon and polygon overlap. The tests build on each other.
 * IntersectPolygonPolygon runs IntersectLinePolygon on each edge of one polygon. That method tests
 * each edge of the other polygon with IntersectLineLine, and PtInPolygon handles the case where
 * one polygon contains the other. Polygons are ArrayLists of boxed Points, closed by joining the
 * last vertex back to the first.
 */
using System;
using System.Linq;
using System.Collections;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
    class PositionFunction
    {
        
        //////////////////////////////////////////
        //点到点距离
        //////////////////////////////////////////
         double Epsilon;   // 设定的阈值
        /// <summary>
        /// A fixed tolerance of 0.001 in coordinate units, used only in the collinear branch of
        /// IntersectLineLine.
        /// </summary>
        public PositionFunction()
        {
            Epsilon = 0.001;

        }
        public double PointDistance(Point p1, Point p2)
        {
           double  Length;   // 点p1到点p2的距离
            // Plain Euclidean distance; for example, (0,0) to (3,4) gives sqrt(9+16) = 5.
            Length = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
            return Length;
        }
        //////////////////////////////////////////
        //判断点是否在线段上
        //////////////////////////////////////////
        public bool PointOnLineSeg(Point p1, Point lineStart, Point lineEnd, double epsilon)
        {
            bool isInBtw = false;                // 判断点是否在两端点之间
            // A point lies on the segment when its distances to the two ends add up to the segment
            // length within epsilon. For segment (0,0)-(4,0), point (1,0) gives 1+3 = 4 and counts
            // as on the segment. Point (2,1) gives about 4.472, so it does not.
            if (Math.Abs(PointDistance(lineStart, lineEnd) - PointDistance(p1, lineStart) - PointDistance(p1, lineEnd)) < epsilon)
                isInBtw = true;
            return isInBtw;
        }
        //////////////////////////////////////////
        //判断线段与线段是否相交
        //////////////////////////////////////////
        public bool IntersectLineLine(Point a1, Point a2, Point b1, Point b2)
        {
            bool isIntersect;                // 判断两线段是否相交
            // line1 and line2 are the numerators of the crossing parameters along segment a and
            // along segment b, and line3 is their shared denominator. line3 is zero when the
            // segments are parallel.
            double line1 = (b2.X - b1.X) * (a1.Y - b1.Y) - (b2.Y - b1.Y) * (a1.X - b1.X);
            double line2 = (a2.X - a1.X) * (a1.Y - b1.Y) - (a2.Y - a1.Y) * (a1.X - b1.X);
            double line3 = (b2.Y - b1.Y) * (a2.X - a1.X) - (b2.X - b1.X) * (a2.Y - a1.Y);
            // 变跨判断
            if (line3 != 0.0)
            {
                // Both ratios in [0,1] means the crossing lies within both segments, endpoints
                // included. For a (0,0)-(2,2) and b (0,2)-(2,0): line1 = -4, line2 = -4, line3 =
                // -8, so both ratios are 0.5 and the segments meet at (1,1).
                double temp1 = line1 / line3;
                double temp2 = line2 / line3;
                // 严格相交
                if (0 <= temp1 && temp1 <= 1 && 0 <= temp2 && temp2 <= 1)
                    isIntersect = true;
                else
                    isIntersect = false;
            }
            else
            {
                // 线段与线段平行或共线
                // 1、首先，line1*line2=0，说明线段1和线段2中至少有1个端点在线段3所在直线上
                // 然后当线段3的一个端点在线段1上或线段3的一个端点在线段2上时，线段1和线段2相交，否则线段1和线段2不相交；
                // 2、若line1*line2!=0，说明线段1和线段2中都没有端点在线段3所在直线上（但可能线段1或线段2的某端点在线段3上），这种情况下，线段1和线段2肯定不相交
                // 综合上面的分析，队友共线或平行的情形，用下面的判断即可：
                if (line1 == 0 || line2 == 0)
                {
                    // In the parallel case, only a's endpoints are tested against segment b, using
                    // the Epsilon tolerance.
                    if (PointOnLineSeg(a1, b1, b2, Epsilon) || PointOnLineSeg(a2, b1, b2, Epsilon))
                        isIntersect = true;
                    else
                        isIntersect = false;
                }
                else
                    isIntersect = false;
            }
            return isIntersect;
        }
        //////////////////////////////////////////
        //判断点是否在多边形中（射线法）
        //////////////////////////////////////////
        public bool PtInPolygon(Point p, ArrayList ptPolygon, int nCount)
        {
            // Counts crossings of a ray from p towards +X; an odd count means inside. If nCount is
            // 0, the result is false.
            int nCross = 0;
            for (int i = 0; i < nCount; i++)
            {
                Point p1 = (Point)ptPolygon[i];
                Point p2 = (Point)ptPolygon[(i + 1) % nCount];
                // 求解 y=p.y 与 p1p2 的交点
                if (p1.Y == p2.Y)       // p1p2 与 y=p0.y平行
                    continue;
                if (p.Y < Math.Min(p1.Y, p2.Y))     // 交点在p1p2延长线上
                    continue;
                // Edges are half-open in Y, so a vertex shared by two edges is counted once.
                // Horizontal edges are skipped before this. In square (0,0),(2,0),(2,2),(0,2),
                // point (1,1) is crossed only by the edge at x=2, so the count is 1 and the point
                // is inside.
                if (p.Y >= Math.Max(p1.Y, p2.Y))    // 交点在p1p2延长线上
                    continue;
                // X of the point where the edge meets the horizontal line y = p.Y, found by linear
                // interpolation between p1 and p2.
                double x = (double)(p.Y - p1.Y) * (double)(p2.X - p1.X) / (double)(p2.Y - p1.Y) + p1.X;
                if (x > p.X)
                    nCross++;       // 只统计单边交点
            }
            return (nCross % 2 == 1);
        }
        //////////////////////////////////////////
        //判断线段是否与多边形相交
        //////////////////////////////////////////
        public bool IntersectLinePolygon(Point a1, Point a2, ArrayList points)
        {
            bool isIntersect = false;
            // The modulo joins the last vertex back to the first. An empty list returns false.
            for (int i = 0, count = points.Count; i < count; i++)
            {
                Point b1 = (Point)points[i];
                Point b2 = (Point)points[(i + 1) % count];
                isIntersect = IntersectLineLine(a1, a2, b1, b2);
                if (isIntersect == true)
                    break;
            }
            return isIntersect;
        }
        //////////////////////////////////////////
        //判断多边形是否与多边形相交
        //////////////////////////////////////////
        public bool IntersectPolygonPolygon(ArrayList points1, ArrayList points2)
        {
            bool isIntersect = false;
            for (int i = 0, count = points1.Count; i < count; i++)
            {
                Point p1 = (Point)points1[i];
                Point p2 = (Point)points1[(i + 1) % count];
                isIntersect = IntersectLinePolygon(p1, p2, points2);
                if (isIntersect == true)
                    break;
            }
            // With no crossing edges, one polygon may still lie wholly inside the other, so the
            // first vertex of each polygon is tested for containment in the other.
            if (!isIntersect && points1.Count > 0 && points2.Count > 0)
                isIntersect = PtInPolygon((Point)points1[0], points2, points2.Count) || PtInPolygon((Point)points2[0], points1, points1.Count);
            return isIntersect;
        }
    }
}
