/*
 * Adds a bounded 2D segment, lineseg2, on top of the unbounded line2. It keeps line2's endpoint
 * storage and direction, but it measures distance to the nearest point between the endpoints, and
 * its IsOn override uses that clamped distance. Intersection with lines, segments, arcs and
 * circles takes the hits the base or curve code reports and keeps those that IsOn places on the
 * segment, appending them to the caller's list. DistanceTo, Clone and TransformBy hide rather than
 * override line2's members, so code compiled in line2 still reaches line2's versions.
 */
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    /// <summary>
    /// 3D LineSegs
    /// </summary>
    public class lineseg : entity
    {
        public lineseg() { }

    }

    /// <summary>
    /// 2D lineSegs
    /// </summary>
    public class lineseg2 : line2
    {
        public lineseg2()
        {
        }

        public lineseg2(lineseg2 source)
        {
            // The base constructor first creates fresh points, and Set then replaces them with
            // source's own point objects.
            Set(source.StartPoint(), source.EndPoint());
        }

        public lineseg2(point2 start, point2 end)
        {
            Set(start, end);
        }

        public lineseg2(point2 start, vector2 offset) : base(start, offset)
        {
        }

        /// <summary>
        /// 计算线长度
        /// </summary>
        public double length => (this.StartPoint() - this.EndPoint()).length;

        /// <summary>
        /// 扩展线：方位和向量求线
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static lineseg2 Expand(lineseg2 segment, double length)
        {
            // Moves the start back and the end forward by length along the direction; (0,0)-(2,0)
            // with length 1 becomes (-1,0)-(3,0), and a negative length shortens both ends.
            vector2 temp = -segment.Direction();
            point2 startPnt = segment.StartPoint() + temp.normal * length;
            temp = segment.Direction();
            temp = temp.normal;
            point2 endPnt = segment.EndPoint() + temp.normal * length;
            lineseg2 result = new lineseg2(startPnt, endPnt);
            return result;
        }

        public lineseg2 Clone()
        {
            // Hides line2.Clone, so Mirror, RotateBy, ScaleBy and TransformBy(matrix3), compiled
            // in line2, still copy through line2.Clone and return a plain line2.
            return new lineseg2(this.StartPoint(), this.EndPoint());
        }

        /// <summary>
        /// Hides line2.DistanceTo, so IsColinearTo and IsParallelTo, compiled in line2, still
        /// measure to the unbounded line even on a segment.
        /// </summary>
        public double DistanceTo(point2 point)
        {
            // Projects point onto the direction from the midpoint and clamps to ±halfLength. For
            // (0,0)-(2,0) and point (5,3), mid is (1,0) and the dot is 4, which is at least 1, so
            // the closest point is (2,0) and the distance √18 ≈ 4.24; point (1,3) gives dot 0 and
            // distance 3.
            point2 midPnt = this.MidPoint();
            vector2 direction = this.Direction();
            double halfLength = this.length / 2;
            point2 closestPnt = new point2();
            vector2 vector = point - midPnt;
            double dotProduct = direction.DotProduct(vector);
            if ((-halfLength) >= dotProduct)
            {
                closestPnt = (midPnt - direction * halfLength);
            }
            else if (dotProduct >= halfLength)
            {
                closestPnt = (midPnt + direction * halfLength);
            }
            else
            {
                closestPnt = (midPnt + direction * dotProduct);
            }
            vector = closestPnt - point;
            return vector.length;
        }

        /// <summary>
        /// The lineseg2 test must come before the line2 test, because every lineseg2 is also a
        /// line2. Found points are appended to points.
        /// </summary>
        public override bool Intersect(entity2 other, ref List<point2> points, GeomTol tolerance)
        {
            if (other is lineseg2)
            {
                point2 item = new point2();
                // The lineseg2 cast selects the segment overload, which bounds the hit by both
                // segments.
                bool found = IntersectWith((lineseg2)other, out item, tolerance.pointtol);
                if (found)
                {
                    points.Add(item);
                }
                return found;
            }
            if (other is line2)
            {
                point2 value = new point2();
                // Here only this segment is bounded, since other's runtime type is line2 and its
                // IsOn measures to the unbounded line.
                bool found = IntersectWith((line2)other, out value, tolerance.pointtol);
                if (found)
                {
                    points.Add(value);
                }
                return found;
            }
            if (other is arc2)
            {
                arc2 arc = (arc2)other;
                point2 item = new point2();
                point2 value = new point2();
                // The arc returns a hit count with the points in item and value; each hit is kept
                // only if it also lies on this segment.
                int hitCount = arc.IntersectWith((line2)this, ref item, ref value, tolerance);
                if (hitCount == 0)
                {
                    return false;
                }
                if (1 == hitCount)
                {
                    if (IsOn(item, tolerance.pointtol))
                    {
                        points.Add(item);
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (2 == hitCount)
                    {
                        int countBefore = points.Count;
                        if (IsOn(item, tolerance.pointtol))
                        {
                            points.Add(item);
                        }
                        if (IsOn(value, tolerance.pointtol))
                        {
                            points.Add(value);
                        }
                        // This compares against the count before the call, so only hits added
                        // here make this return true.
                        return points.Count > countBefore;
                    }
                    return false;
                }
            }
            else
            {
                // Types other than lineseg2, line2, arc2 and circle2 give false and add nothing.
                if (!(other is circle2))
                {
                    return false;
                }
                circle2 circle = (circle2)other;
                point2 item = new point2();
                point2 value = new point2();
                // Same filtering as the arc case: each hit the circle reports must also lie on
                // this segment.
                int hitCount = circle.IntersectWith((line2)this, ref item, ref value, tolerance);
                if (hitCount == 0)
                {
                    return false;
                }
                if (1 == hitCount)
                {
                    if (IsOn(item, tolerance.pointtol))
                    {
                        points.Add(item);
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (2 == hitCount)
                    {
                        int countBefore = points.Count;
                        if (IsOn(item, tolerance.pointtol))
                        {
                            points.Add(item);
                        }
                        if (IsOn(value, tolerance.pointtol))
                        {
                            points.Add(value);
                        }
                        return points.Count > countBefore;
                    }
                    return false;
                }
            }
        }

        public bool IntersectWith(line2 line, out point2 intersection, double tolerance)
        {
            
            // Short-circuiting matters, since for parallel lines intersection is null and the IsOn
            // calls are skipped. line.IsOn is virtual, so a lineseg2 passed as line2 is still
            // bounded.
            return base.IntersectWith(line, out intersection, tolerance) && this.IsOn(intersection, tolerance) && line.IsOn(intersection, tolerance);
        }

        public bool IntersectWith(lineseg2 line_seg, out point2 intersection, double tolerance)
        {
            return base.IntersectWith(line_seg, out intersection, tolerance) && this.IsOn(intersection, tolerance) && line_seg.IsOn(intersection, tolerance);
        }

        /// <summary>
        /// 判断点是否在两线端点内
        /// </summary>
        /// <param name="point"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public override bool IsOn(point2 point, double tolerance)
        {
            // Uses the clamped segment distance, so a point is on the segment only within tolerance
            // of the part between the endpoints.
            return DistanceTo(point) < tolerance;
        }

        /// <summary>
        /// 平移两端点
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public new lineseg2 TransformBy(vector2 offset)
        {
            // base.TransformBy builds a line2 with new points; rewrapping keeps the segment type
            // for callers.
            line2 line = base.TransformBy(offset);
            return new lineseg2(line.StartPoint(), line.EndPoint());
        }

    }
}
