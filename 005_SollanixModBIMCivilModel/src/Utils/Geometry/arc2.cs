/*
 * Models a circular arc as a circle (centre and radius, kept by circle2) plus three points on it:
 * start, end and a middle point. Constructors derive those points from angles, direction vectors,
 * reference points, three points, or start, end and bulge, and angle, normal, length and area are
 * computed from them on each read. The normal's Z sign, taken from the start and middle radii,
 * sets the turning sense; angle and both IsContains overloads use it to choose the short or long
 * way round. Intersection methods start from circle2's circle results and drop hits outside the
 * sweep, and the distance methods fall back to end points when the nearest circle point lies off
 * the arc.
 */
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    //
    // 摘要:
    //     圆弧
    public class arc2 : circle2
    {
        /// <summary>
        /// Start of the arc; angle and both IsContains overloads measure sweeps from the radius
        /// through this point.
        /// </summary>
        private point2 _startPoint;

        /// <summary>
        /// End of the arc; the sweep read by angle ends at the radius through this point.
        /// </summary>
        private point2 _endPoint;

        /// <summary>
        /// Only the parameterless constructor leaves this as a fresh default point; the other
        /// constructors set it on the arc, since normal and angle depend on it.
        /// </summary>
        private point2 _midPoint;

        /// <summary>
        /// 构造函数
        /// </summary>
        public arc2()
        {
            _startPoint = new point2();
            _endPoint = new point2();
            _midPoint = new point2();
        }

        //
        // 摘要:
        //     构造函数
        public arc2(arc2 other)
            : base(other)
        {
            // The circle part and the three points are copied from other.
            _startPoint = new point2(other._startPoint);
            _endPoint = new point2(other._endPoint);
            _midPoint = new point2(other._midPoint);
        }

        //
        // 摘要:
        //     构造函数
        //
        // 参数:
        //   center:
        //     中心
        //
        //   radius:
        //     半径
        //
        //   startangle:
        //     开始角
        //
        //   endangle:
        //     终结角
        public arc2(point2 center, double radius, double startangle, double endangle)
            : base(center, radius)
        {
            _startPoint = new point2();
            _endPoint = new point2();
            _midPoint = new point2();
            vector2 startVector = new vector2(1.0, 0.0);
            vector2 endVector = new vector2(1.0, 0.0);
            double clampedEndAngle = endangle;
            // A span of a full turn or more is cut to just under 2π, and a near-zero span is
            // widened to 3e-5, so the start and end points never coincide. Example: start 0 and
            // end 7 give an end angle of 2π−3e-5. A negative span larger than 1e-5 is left as
            // given.
            if (endangle - startangle >= Math.PI * 2.0 - 3.0E-05)
            {
                clampedEndAngle = startangle + Math.PI * 2.0 - 3.0E-05;
            }
            else if (Math.Abs(endangle - startangle) < 1E-05)
            {
                clampedEndAngle = startangle + 3.0E-05;
            }

            // Rotating the unit X vector gives the direction at each angle; scaled by the radius
            // and added to the centre, it gives a point on the circle.
            startVector = startVector.RotateTo(startangle);
            endVector = endVector.RotateTo(clampedEndAngle);
            _startPoint = center + startVector * radius;
            _endPoint = center + endVector * radius;
            // The middle point is placed halfway along the sweep that runs from start to end with
            // growing angle value, which fixes the sign of normal and so which side of the circle
            // the arc covers.
            _midPoint = MidOnCircle(center, radius, _startPoint, _endPoint);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="center">中心</param>
        /// <param name="radius">半径</param>
        /// <param name="startv">起始方向</param>
        /// <param name="endv">终止方向</param>
        public arc2(point2 center, double radius, vector2 startv, vector2 endv)
            : base(center, radius)
        {
            _startPoint = new point2();
            _endPoint = new point2();
            _midPoint = new point2();
            // The direction vectors are normalised, so both points lie on the circle whatever
            // their lengths.
            _startPoint = center + startv.normal * radius;
            _endPoint = center + endv.normal * radius;
            _midPoint = MidOnCircle(center, radius, _startPoint, _endPoint);
        }

        //
        // 摘要:
        //     构造函数
        //
        // 参数:
        //   center:
        //     中心
        //
        //   radius:
        //     半径
        //
        //   startRef:
        //     弧上一点
        //
        //   endRef:
        //     弧上一点
        public arc2(point2 center, double radius, point2 startRef, point2 endRef)
            : base(center, radius)
        {
            _startPoint = new point2();
            _endPoint = new point2();
            _midPoint = new point2();
            // Each reference point is projected radially onto the circle, so it need not lie on
            // the circle itself.
            _startPoint = center + (startRef - (vector2)center).normal * radius;
            _endPoint = center + (endRef - (vector2)center).normal * radius;
            _midPoint = MidOnCircle(center, radius, _startPoint, _endPoint);
        }

        //
        // 摘要:
        //     构造函数
        //
        // 参数:
        //   startPnt:
        //     起点
        //
        //   controlPnt:
        //     控制点
        //
        //   endPnt:
        //     终点
        public arc2(point2 startPnt, point2 controlPnt, point2 endPnt)
        {
            _startPoint = new point2();
            _endPoint = new point2();
            _midPoint = new point2();
            vector2 startToControl = controlPnt - (vector2)startPnt;
            vector2 endToControl = controlPnt - (vector2)endPnt;
            vector2 startToEnd = endPnt - (vector2)startPnt;
            // When start and end both sit on the control point, the result is a zero-radius arc
            // with all three points at the control point.
            if (startToControl.length < 1E-05 && endToControl.length < 1E-05)
            {
                center = controlPnt;
                radius = 0.0;
                _startPoint = controlPnt;
                _endPoint = controlPnt;
                _midPoint = controlPnt;
                return;
            }

            // When only one end meets the control point, the circle takes the chord from start to
            // end as its diameter, and the control point is still kept as the middle point.
            if (startToControl.length < 1E-05 || endToControl.length < 1E-05)
            {
                center.Set((startPnt.X + endPnt.X) / 2.0,
                    (startPnt.Y + endPnt.Y) / 2.0);
                startpoint = startPnt;
                endpoint = endPnt;
                midpoint = controlPnt;
                radius = startToEnd.length / 2.0;
                return;
            }

            // A closed arc, with start and end at the same place, takes the segment from control
            // point to end as its diameter. Example: start and end (0,0), control (2,0) give
            // centre (1,0) and radius 1.
            if (startToEnd.length < 1E-05)
            {
                center.Set((controlPnt.X + endPnt.X) / 2.0,
                    (controlPnt.Y + endPnt.Y) / 2.0);
                _startPoint = startPnt;
                _endPoint = endPnt;
                _midPoint = controlPnt;
                radius = endToControl.length / 2.0;
                return;
            }

            // Points equally far from start and end satisfy a1·x + b1·y = c1, and points equally
            // far from control and start satisfy a2·x + b2·y = c2; the centre solves both.
            double a1 = 2.0 * (startPnt.X - endPnt.X);
            double b1 = 2.0 * (startPnt.Y - endPnt.Y);
            double c1 = startPnt.X * startPnt.X + startPnt.Y * startPnt.Y -
                          endPnt.X * endPnt.X - endPnt.Y * endPnt.Y;
            double a2 = 2.0 * (controlPnt.X - startPnt.X);
            double b2 = 2.0 * (controlPnt.Y - startPnt.Y);
            double c2 = controlPnt.X * controlPnt.X + controlPnt.Y * controlPnt.Y -
                          startPnt.X * startPnt.X - startPnt.Y * startPnt.Y;
            // Cramer's rule on the two bisector equations. The shared denominator is their
            // determinant, zero when the three points are collinear. Example: start (1,0), control
            // (0,1), end (−1,0) give a1 4, b1 0, c1 0, a2 −2, b2 2, c2 0, denominator −8, centre
            // (0,0), radius 1.
            double centerX = (b1 * c2 - b2 * c1) / (b1 * a2 - b2 * a1);
            double centerY = (a2 * c1 - a1 * c2) / (b1 * a2 - b2 * a1);
            double arcRadius = Math.Sqrt((centerX - endPnt.X) * (centerX - endPnt.X) +
                                    (centerY - endPnt.Y) * (centerY - endPnt.Y));
            center.Set(centerX, centerY);
            _startPoint = startPnt;
            _endPoint = endPnt;
            _midPoint = controlPnt;
            radius = arcRadius;
        }

        //
        // 摘要:
        //     构造函数
        //
        // 参数:
        //   startPnt:
        //     起点
        //
        //   endPnt:
        //     终点
        //
        //   bulge:
        //     凸度
        public arc2(point2 startPnt, point2 endPnt, double bulge)
        {
            _startPoint = new point2();
            _endPoint = new point2();
            _midPoint = new point2();
            // Set returns false when the chord is shorter than 1e-5 or the bulge is below 1e-5 in
            // size; the arc then gets radius 0 and keeps its default points.
            if (!Set(startPnt, endPnt, bulge))
            {
                radius = 0.0;
            }
        }

        //
        // 摘要:
        //     角度
        public double angle
        {
            get
            {
                var startVector = startpoint - (vector2)center;
                var endVector = endpoint - (vector2)center;
                // AngleTo gives the angle between the start and end radii, and the sign test below
                // decides whether the sweep runs the long way round.
                double sweep = startVector.AngleTo(endVector);

                // 判断方向是沿着法线方向逆时针还是顺时针
                if (startVector.CrossProduct(endVector).Z * normal.Z < 0.0)
                {
                    sweep = Math.PI * 2.0 - sweep;
                }

                return sweep;
            }
        }

        //
        // 摘要:
        //     弧面积
        public double area
        {
            get
            {
                // A sweep within 1e-5 of a full turn is treated as the whole disc.
                if (Math.Abs(angle - Math.PI * 2.0) < 1E-05)
                {
                    return radius * radius * Math.PI;
                }

                lineseg2 lineseg = new lineseg2(startpoint, endpoint);
                double chordDistance = lineseg.DistanceTo(center);
                double triangleArea = lineseg.length * chordDistance / 2.0;
                // Segment area: the sector (angle·r²/2) minus the triangle between centre and
                // chord when the sweep is under π, plus it when the sweep is over π. Example:
                // radius 1 and a quarter sweep give π/4 − 0.5, about 0.285.
                return angle * radius * radius / 2.0 + (angle > Math.PI ? triangleArea : (0.0 - triangleArea));
            }
        }
        /// <summary>
        /// Takes the difference of the two radii's angle values, adds 2π when it is negative, and
        /// returns the circle point at the start angle plus half that span. Example: start 3π/2 and
        /// end π/2 give a span of π and a middle point at angle 2π.
        /// </summary>
        private static point2 MidOnCircle(point2 center, double radius, point2 start, point2 end)
        {
            double startAngle = (start - (vector2)center).angle;
            double sweep = (end - (vector2)center).angle - startAngle;
            if (sweep < 0.0)
            {
                sweep += Math.PI * 2.0;
            }

            vector2 vector = new vector2(1.0, 0.0);
            vector = vector.RotateTo(startAngle + sweep / 2.0);
            return center + vector * radius;
        }

        public double endangle
        {
            // Read straight from the end radius, with no wrap relative to startangle;
            // Tessellate(double) does that adjustment itself.
            get { return (endpoint - (vector2)center).angle; }
        }

        //
        // 摘要:
        //     终点
        public point2 endpoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }

        /// <summary>
        /// 弧长
        /// </summary>
        public double length
        {
            // Example: a sweep of π/2 on radius 2 gives a length of π.
            get { return angle * radius; }
        }

        //
        // 摘要:
        //     中点
        public point2 midpoint
        {
            get { return _midPoint; }
            set { _midPoint = value; }
        }

        //
        // 摘要:
        //     法线
        public vector3 normal
        {
            get
            {
                // Cross product of the unit start and middle directions; callers only use the sign
                // of its Z, which follows which side of the start radius the middle point lies on.
                vector2 startDirection = (startpoint - (vector2)center).normal;
                vector2 midDirection = (midpoint - (vector2)center).normal;
                return startDirection.CrossProduct(midDirection);
            }
        }

        public double startangle
        {
            get { return (startpoint - (vector2)center).angle; }
        }

        //
        // 摘要:
        //     起点
        public point2 startpoint
        {
            // The point setters store values as given, with no check that they lie on the circle
            // and no update of the middle point, centre or radius.
            get { return _startPoint; }
            set { _startPoint = value; }
        }

        /// <summary>
        /// Builds the arc from the bulge, then steps the start radius by a fixed angle and closes
        /// with endPnt. The step count uses the arc's sweep.
        /// </summary>
        public static List<point2> Tessellate(double bulge, point2 startPnt, point2 endPnt, double angle)
        {
            List<point2> list = new List<point2>();
            arc2 arc = new arc2(startPnt, endPnt, bulge);
            double arcRadius = arc.radius;
            point2 center = arc.center;
            point2 point = startPnt - (vector2)center;
            // The step count is the floor of the sweep over the step angle. Example: a sweep of
            // π/2 (about 1.571) with angle 0.5 gives 3 steps, so the list holds 5 points with the
            // end point appended last.
            int stepCount = (int)(Math.Abs(arc.angle) / angle);
            list.Add(startPnt);
            vector2 radial = point;
            for (int i = 0; i < stepCount; i++)
            {
                // Bulges below 0.0001, including all negative ones, rotate in the negative sense
                // and the rest in the positive sense, starting from the startPnt radius passed in.
                if (bulge < 0.0001)
                {
                    radial = radial.RotateTo(0.0 - angle);
                }
                else
                {
                    radial = radial.RotateTo(angle);
                }

                point2 arcPoint = center + radial.normal * arcRadius;
                list.Add(arcPoint);
            }

            list.Add(endPnt);
            return list;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>新的圆弧</returns>
        public arc2 Clone()
        {
            // Builds the copy through the three-point constructor, so centre and radius are
            // recomputed from the stored points, not copied as in arc2(arc2).
            return new arc2(_startPoint, _midPoint, _endPoint);
        }

        /// <summary>
        /// 求与给出的点最近的圆弧上的点
        /// </summary>
        /// <param name="point">给出的点</param>
        /// <returns>圆弧上的与给出的点最近的点</returns>
        public point2 ClosestPointTo(point2 point)
        {
            vector2 vector = point - (vector2)center; // 由圆心到给出的点的向量
            if (vector.Square() < 1E-05) // 给出的点为该圆弧的圆心
            {
                return startpoint; // 规定的数值
            }

            point2 arcPoint = center + vector.normal * radius; // 求圆心指向该点的向量的单位向量，再乘以圆弧的半径，再加上圆心位置即是求的圆弧上的点
            if (IsContains(arcPoint, 0.0001)) // 检查该点是否在圆弧上
            {
                return arcPoint; // 返回该点
            }

            double distToStart = point.DistanceTo(startpoint); // 给出的点到圆弧起始点的距离
            double distToEnd = point.DistanceTo(endpoint); // 给出的点到圆弧终国点的距离
            // When the radial projection lies off the sweep, the nearer end point is returned; on
            // a tie the end point wins.
            if (distToStart >= distToEnd)
            {
                return endpoint;
            }

            return startpoint;
        }

        /// <summary>
        /// 求圆弧到给出的点的距离
        /// </summary>
        /// <param name="point">给出的点</param>
        /// <returns>距离</returns>
        public double DistanceTo(point2 point)
        {
            vector2 vector = (point - (vector2)center).normal; // 由该点到圆心的向量的方向
            point2 arcPoint = center + vector * radius; // 缩放到 圆弧 的半径
            if (IsContains(arcPoint, 0.0001))
            {
                return point.DistanceTo(arcPoint);
            }

            double distToStart = point.DistanceTo(startpoint);
            double distToEnd = point.DistanceTo(endpoint);
            // Off the sweep, the distance is the smaller of the two end point distances.
            if (distToStart >= distToEnd)
            {
                return distToEnd;
            }

            return distToStart;
        }

        // 求圆弧到 【与圆弧中心轴平行的线段或线段延长线】的距离
        public double DistanceTo(line2 line)
        {
            point2 interPnt = new point2();
            point2 interPnt2 = new point2();
            // Any hit reported by the line overload of IntersectWith gives distance 0.
            if (IntersectWith(line, ref interPnt, ref interPnt2, new GeomTol()) > 0)
            {
                return 0.0;
            }

            // The foot of the perpendicular from the centre to the line; the unit vector toward it
            // finds the arc point facing the line.
            point2 point = line.ClosestPointTo(center);
            vector2 vector = point - (vector2)center;
            vector.Normalize();
            // Starting value: the smaller distance from the arc's two end points to the line.
            double num = line.DistanceTo(startpoint);
            double num2 = line.DistanceTo(endpoint);
            if (num > num2)
            {
                num = num2;
            }

            // A plain line2 gets only the end point and facing point checks; a lineseg2 also has
            // its own end points measured against the arc.
            lineseg2 lineseg = line as lineseg2;
            if (null == lineseg)
            {
                if (vector.length > 1E-05)
                {
                    point2 arcPoint = center + vector * radius;
                    if (IsContains(arcPoint, 0.0001))
                    {
                        num2 = arcPoint.DistanceTo(point);
                        if (num >= num2)
                        {
                            return num2;
                        }

                        return num;
                    }
                }

                return num;
            }

            // For a segment, its end points measured to the arc may also be nearest, so the
            // smaller of these joins the minimum.
            double num3 = DistanceTo(line.StartPoint());
            double num4 = DistanceTo(line.EndPoint());
            if (num3 > num4)
            {
                num3 = num4;
            }

            if (num > num3)
            {
                num = num3;
            }

            // The normalised vector has zero length when the foot coincides with the centre, and
            // then no facing point is tried.
            if (vector.length > 1E-05)
            {
                point2 arcPoint = center + vector * radius;
                if (IsContains(arcPoint, 0.0001))
                {
                    num2 = arcPoint.DistanceTo(point);
                    if (num >= num2)
                    {
                        return num2;
                    }

                    return num;
                }
            }

            return num;
        }

        // 求圆弧到开给出的 圆 或 圆弧 的距离
        public double DistanceTo(circle2 circle)
        {
            double centerDistance = circle.center.DistanceTo(center);
            vector2 vector = circle.center - (vector2)center;
            vector.Normalize();
            // The point of this circle that faces the other centre, along the unit vector between
            // the centres.
            point2 arcPoint = center + vector * radius;
            arc2 arc = circle as arc2;
            if (null == arc)
            {
                // Concentric with a full circle: the gap is the difference of the radii. Example:
                // radii 3 and 1 give 2.
                if (vector.length <= 1E-05)
                {
                    return Math.Abs(radius - circle.radius);
                }

                // Circles apart: the gap is the centre distance minus both radii when the facing
                // point is on the arc; otherwise the nearer end point decides.
                if (centerDistance >= radius + circle.radius)
                {
                    if (IsContains(arcPoint, 0.0001))
                    {
                        return centerDistance - (radius + circle.radius);
                    }

                    double value = circle.DistanceTo(startpoint);
                    double value2 = circle.DistanceTo(endpoint);
                    return Math.Min(value, value2);
                }

                // One circle inside the other. If this arc is larger and its facing point is on
                // the arc, the gap is r − r′ − d. Example: r 5, r′ 1, d 2 give 2.
                if (centerDistance <= Math.Abs(radius - circle.radius))
                {
                    if (IsContains(arcPoint, 0.0001) && radius > circle.radius)
                    {
                        return radius - circle.radius - centerDistance;
                    }

                    // When this arc is the smaller one, the point facing away from the other
                    // centre is the one nearest the enclosing circle.
                    point2 point = center - vector * radius;
                    if (IsContains(point, 0.0001) && radius < circle.radius)
                    {
                        return circle.DistanceTo(point);
                    }

                    double value3 = circle.DistanceTo(startpoint);
                    double value4 = circle.DistanceTo(endpoint);
                    return Math.Min(value3, value4);
                }

                point2 interPnt = new point2();
                point2 interPnt2 = new point2();
                // Overlapping circles: the distance is 0 if any crossing lies on the arc,
                // otherwise the nearer end point decides.
                if (IntersectWith(circle, ref interPnt, ref interPnt2, new GeomTol()) == 0)
                {
                    double value5 = circle.DistanceTo(startpoint);
                    double value6 = circle.DistanceTo(endpoint);
                    return Math.Min(value5, value6);
                }

                return 0.0;
            }

            // The other arc's point facing this centre, used with the facing point on this arc.
            point2 otherPoint = circle.center - vector * circle.radius;
            // Concentric arcs: the result is the least of the four end point distances, measured
            // each way.
            if (vector.length <= 1E-05)
            {
                double value7 = circle.DistanceTo(startpoint);
                double value8 = circle.DistanceTo(endpoint);
                double value9 = DistanceTo(circle.startpoint);
                double value10 = DistanceTo(circle.endpoint);
                return Math.Min(Math.Min(value7, value8), Math.Min(value9, value10));
            }

            if (centerDistance >= radius + circle.radius)
            {
                // Separate arcs reach the pure gap only when both facing points lie on their arcs.
                if (IsContains(arcPoint, 0.0001) && circle.IsContains(otherPoint, 0.0001))
                {
                    return centerDistance - (radius + circle.radius);
                }

                double value11 = circle.DistanceTo(startpoint);
                double value12 = circle.DistanceTo(endpoint);
                double value13 = DistanceTo(circle.startpoint);
                double value14 = DistanceTo(circle.endpoint);
                return Math.Min(Math.Min(value11, value12), Math.Min(value13, value14));
            }

            if (centerDistance <= Math.Abs(radius - circle.radius))
            {
                point2 farPoint = center - vector * radius;
                point2 otherFarPoint = circle.center + vector * circle.radius;
                // Nested circles: the larger arc must hold its facing point and the smaller arc
                // its point facing outward along the same line for the radial gap to apply;
                // otherwise the four end point distances decide.
                if (IsContains(arcPoint, 0.0001) && circle.IsContains(otherFarPoint, 0.0001) && radius >= circle.radius)
                {
                    return radius - circle.radius - centerDistance;
                }

                if (IsContains(farPoint, 0.0001) && circle.IsContains(otherPoint, 0.0001) && radius <= circle.radius)
                {
                    return circle.radius - radius - centerDistance;
                }

                double value15 = circle.DistanceTo(startpoint);
                double value16 = circle.DistanceTo(endpoint);
                double value17 = DistanceTo(circle.startpoint);
                double value18 = DistanceTo(circle.endpoint);
                return Math.Min(Math.Min(value15, value16), Math.Min(value17, value18));
            }

            point2 interPnt3 = new point2();
            point2 interPnt4 = new point2();
            if (IntersectWith(circle, ref interPnt3, ref interPnt4, new GeomTol()) == 0)
            {
                double value19 = circle.DistanceTo(startpoint);
                double value20 = circle.DistanceTo(endpoint);
                double value21 = DistanceTo(circle.startpoint);
                double value22 = DistanceTo(circle.endpoint);
                return Math.Min(Math.Min(value19, value20), Math.Min(value21, value22));
            }

            return 0.0;
        }

        //
        // 摘要:
        //     弧的终点
        //
        // 返回结果:
        //     终点
        public override point2 EndPoint()
        {
            return endpoint;
        }

        /// <summary>
        /// 是否相交
        /// </summary>
        /// <param name="entity">与之求交的图元</param>
        /// <param name="points">交点列表</param>
        /// <param name="tol">容差</param>
        /// <returns></returns>
        public override bool Intersect(entity2 entity, ref List<point2> points, GeomTol tol)
        {
            // lineseg2 is tested before line2, so segments get the extra IsOn filter: hits on the
            // arc but off the segment are dropped.
            if (entity is lineseg2)
            {
                point2 interPnt = new point2();
                point2 interPnt2 = new point2();
                lineseg2 lineseg = (lineseg2)entity;
                int hitCount = IntersectWith(lineseg, ref interPnt, ref interPnt2, tol);
                if (hitCount == 0)
                {
                    return false;
                }

                if (1 == hitCount)
                {
                    if (lineseg.IsOn(interPnt, tol.pointtol))
                    {
                        points.Add(interPnt);
                        return true;
                    }

                    return false;
                }

                if (2 == hitCount)
                {
                    if (lineseg.IsOn(interPnt, tol.pointtol))
                    {
                        points.Add(interPnt);
                    }

                    if (lineseg.IsOn(interPnt2, tol.pointtol))
                    {
                        points.Add(interPnt2);
                    }

                    // The result counts points already in the list as well as the ones just added.
                    return points.Count > 0;
                }
            }

            // For an unbounded line, every hit IntersectWith keeps on the arc is added with no
            // further filter.
            if (entity is line2)
            {
                point2 interPnt3 = new point2();
                point2 interPnt4 = new point2();
                int hitCount = IntersectWith((line2)entity, ref interPnt3, ref interPnt4, tol);
                if (hitCount == 0)
                {
                    return false;
                }

                if (1 == hitCount)
                {
                    points.Add(interPnt3);
                    return true;
                }

                if (2 == hitCount)
                {
                    points.Add(interPnt3);
                    points.Add(interPnt4);
                    return true;
                }
            }

            if (entity is circle2 || entity is arc2)
            {
                point2 interPnt5 = new point2();
                point2 interPnt6 = new point2();
                // Both cases reach the circle2 overload of IntersectWith, which itself checks
                // whether the other shape is an arc.
                int hitCount = IntersectWith(entity is circle2 ? (circle2)entity : (arc2)entity, ref interPnt5,
                    ref interPnt6, tol);
                if (hitCount == 0)
                {
                    return false;
                }

                if (1 == hitCount)
                {
                    points.Add(interPnt5);
                    return true;
                }

                if (2 == hitCount)
                {
                    points.Add(interPnt5);
                    points.Add(interPnt6);
                    return true;
                }
            }

            // Any other entity type, or a hit count other than 0, 1 or 2, gives false.
            return false;
        }

        //
        // 摘要:
        //     与别的圆求交
        //
        // 参数:
        //   circle:
        //     与之求交的圆
        //
        //   interPnt1:
        //     交点1
        //
        //   interPnt2:
        //     交点2
        //
        // 返回结果:
        //     结果个数
        public override int IntersectWith(circle2 circle, ref point2 interPnt1, ref point2 interPnt2,
            GeomTol tol)
        {
            // Starts from the plain circle–circle hits and then keeps only those on this arc and,
            // for an arc argument, on that arc as well.
            int hitCount = base.IntersectWith(circle, ref interPnt1, ref interPnt2, tol);
            arc2 arc = circle as arc2;
            if (null == arc)
            {
                if (hitCount == 2)
                {
                    if (!IsContains(interPnt1, tol.pointtol))
                    {
                        // The second hit is moved into the first slot before the count drops, so
                        // surviving hits always start at interPnt1; the single-hit check below
                        // then tests it.
                        interPnt1 = interPnt2;
                        hitCount--;
                    }
                    else if (!IsContains(interPnt2, tol.pointtol))
                    {
                        hitCount--;
                    }
                }

                if (hitCount == 1 && !IsContains(interPnt1, tol.pointtol))
                {
                    hitCount--;
                }
            }
            else
            {
                arc2 otherArc = circle as arc2;
                if (hitCount == 2)
                {
                    // With two arcs, a hit must lie on both. If the first passes, the second is
                    // dropped when it fails; otherwise the second moves into the first slot and is
                    // checked below.
                    if (IsContains(interPnt1, tol) && otherArc.IsContains(interPnt1, tol))
                    {
                        if (!IsContains(interPnt2, tol) || !otherArc.IsContains(interPnt2, tol))
                        {
                            hitCount--;
                        }
                    }
                    else
                    {
                        interPnt1 = interPnt2;
                        hitCount--;
                    }
                }

                if (hitCount == 1 && (!IsContains(interPnt1, tol) || !otherArc.IsContains(interPnt1, tol)))
                {
                    hitCount--;
                }
            }

            return hitCount;
        }
        // 求线段与线段延长线和与圆中心轴平行的线段或线段延长线的交点
        public override int IntersectWith(line2 line, ref point2 interPnt1, ref point2 interPnt2, GeomTol tol)
        {
            double[] iValues = new double[2];
            FindIntersectNum(line, iValues, tol);
            // Same filtering as for circles: hits off the sweep are dropped, with survivors packed
            // into interPnt1 first.
            int hitCount = base.IntersectWith(line, ref interPnt1, ref interPnt2, tol);
            if (hitCount == 2)
            {
                if (!IsContains(interPnt1, tol))
                {
                    interPnt1 = interPnt2;
                    hitCount--;
                }
                else if (!IsContains(interPnt2, tol))
                {
                    hitCount--;
                }
            }

            if (hitCount == 1 && !IsContains(interPnt1, tol))
            {
                hitCount--;
            }

            return hitCount;
        }

        //
        // 摘要:
        //     该点是否在圆上
        //
        // 参数:
        //   point:
        //     点
        //
        //   tolerance:
        //     近似度
        //
        // 返回结果:
        //     是否
        public override bool IsContains(point2 point, double tolerance)
        {
            // First the radial test: the distance from the centre must be within tolerance of the
            // radius.
            if (Math.Abs(point.DistanceTo(_center) - radius) < tolerance)
            {
                vector2 startVector = startpoint - (vector2)center;
                vector2 pointVector = point - (vector2)center;
                double sweep = startVector.AngleTo(pointVector);
                // Points within 0.001 radians of the start radius count as on the arc.
                if (Math.Abs(sweep) < 0.001)
                {
                    return true;
                }

                // As in angle, a turn against the normal is measured the long way round, so sweep
                // is the angle from start to point in the arc's own sense.
                if (startVector.CrossProduct(pointVector).Z * normal.Z < 0.0)
                {
                    sweep = Math.PI * 2.0 - sweep;
                }

                // Inside when the sweep to the point is less than the arc's own sweep.
                if (sweep < Math.Abs(angle))
                {
                    return true;
                }
            }

            return false;
        }

        public override bool IsContains(point2 point, GeomTol tol)
        {
            // Radial test from circle2 with the GeomTol tolerances, then the same angular test
            // using tol.vectol at both ends. Example: with vectol 0.01, a point 0.005 radians past
            // the end still counts.
            if (base.IsContains(point, tol))
            {
                vector2 startVector = startpoint - (vector2)center;
                vector2 pointVector = point - (vector2)center;
                double sweep = startVector.AngleTo(pointVector);
                if (Math.Abs(sweep) < tol.vectol)
                {
                    return true;
                }

                if (startVector.CrossProduct(pointVector).Z * normal.Z < 0.0)
                {
                    sweep = Math.PI * 2.0 - sweep;
                }

                if (Math.Abs(sweep) - Math.Abs(angle) < tol.vectol)
                {
                    return true;
                }
            }

            return false;
        }

        //
        // 摘要:
        //     该点是否在圆弧上（约束min）
        //
        // 参数:
        //   point:
        //     点
        //
        //   tolerance:
        //     近似度
        //
        // 返回结果:
        //     是否
        public override bool IsOn(point2 point, double tolerance)
        {
            // The same test as IsContains with the same tolerance.
            return IsContains(point, tolerance);
        }

        //
        // 摘要:
        //     弧的中点
        //
        // 返回结果:
        //     中点
        public override point2 MidPoint()
        {
            return midpoint;
        }

        //
        // 摘要:
        //     按起点终点凸度设置
        //
        // 参数:
        //   startPnt:
        //     起点
        //
        //   endPnt:
        //     终点
        //
        //   bulge:
        //     凸度
        public bool Set(point2 startPnt, point2 endPnt, double bulge)
        {
            vector2 vector = endPnt - (vector2)startPnt;
            if (vector.length >= 1E-05 && Math.Abs(bulge) >= 1E-05)
            {
                // A positive bulge keeps the order of the points; a negative one swaps start and
                // end and flips the perpendicular, so the stored arc runs from endPnt to startPnt.
                if (bulge > 0.0)
                {
                    vector = vector.perp;
                    startpoint = startPnt;
                    endpoint = endPnt;
                }
                else
                {
                    vector = -vector.perp;
                    startpoint = endPnt;
                    endpoint = startPnt;
                }

                // The bulge is tan of a quarter of the included angle, so halfAngle is half the included
                // angle and centerOffset is the offset of the centre from the chord midpoint. Example:
                // bulge 1, chord 2 gives halfAngle π/2, offset about 0, radius 1.
                double halfAngle = Math.Atan(Math.Abs(bulge)) * 2.0;
                double centerOffset = endPnt.DistanceTo(startPnt) / 2.0 / Math.Tan(halfAngle);
                center.Set((startPnt.X + endPnt.X) / 2.0, (startPnt.Y + endPnt.Y) / 2.0);
                // The centre moves off the chord midpoint along the unit perpendicular. For a
                // bulge above 1 in size, halfAngle passes π/2, its tangent is negative, and the
                // centre ends up on the other side of the chord.
                center += vector.normal * centerOffset;
                radius = center.DistanceTo(startPnt);
                // The middle point lies one radius from the centre, against the perpendicular, on
                // the bulging side of the chord.
                midpoint = center - vector.normal * radius;
                return true;
            }

            return false;
        }

        //
        // 摘要:
        //     弧的起点
        //
        // 返回结果:
        //     起点
        public override point2 StartPoint()
        {
            return startpoint;
        }

        /// <summary>
        /// Steps from the start radius by angle radians for the span between startangle and
        /// endangle, then closes with the end point; unlike the static overload, the direction does
        /// not follow the bulge or normal.
        /// </summary>
        public List<point2> Tessellate(double angle)
        {
            List<point2> list = new List<point2>();
            double fromAngle = startangle;
            double toAngle = endangle;
            // An end angle below the start angle is carried a full turn on, so the sweep runs
            // counter-clockwise from the start.
            if (fromAngle > toAngle)
            {
                toAngle += Math.PI * 2.0;
            }

            // Example: startangle 0, endangle π and angle 0.5 give 6 steps, so the list holds 8
            // points.
            int stepCount = (int)((toAngle - fromAngle) / angle);
            // The local copy hides the inherited center for the rest of the method.
            point2 center = this.center;
            double arcRadius = radius;
            vector2 vector = startpoint - (vector2)center;
            list.Add(startpoint);
            for (int i = 0; i < stepCount; i++)
            {
                vector = vector.RotateTo(angle);
                point2 point = center + vector.normal * arcRadius;
                list.Add(point);
            }

            list.Add(endpoint);
            return list;
        }
    }
}
