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
        /// <summary>
        /// Relies on the base default constructor, so both endpoints start as new default points.
        /// </summary>
        public lineseg2()
        {
        }

        public lineseg2(lineseg2 lineseg2_0)
        {
            Set(lineseg2_0.StartPoint(), lineseg2_0.EndPoint());
        }

        public lineseg2(point2 point2_2, point2 point2_3)
        {
            Set(point2_2, point2_3);
        }

        public lineseg2(point2 point2_2, vector2 vector2_0) : base(point2_2, vector2_0)
        {
        }

        /// <summary>
        /// 计算线长度
        /// </summary>
        public double length => (this.StartPoint() - this.EndPoint()).length;

        /// <summary>
        /// 扩展线：方位和向量求线
        /// </summary>
        /// <param name="lineseg2_0"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static lineseg2 Expand(lineseg2 lineseg2_0, double length)
        {
            // Both directions are already unit vectors, so the repeated normal calls do not change
            // them. Each end moves outward by length. For (0,0) to (2,0) with length 1, the result
            // is (-1,0) to (3,0).
            vector2 temp = -lineseg2_0.Direction();
            point2 startPnt = lineseg2_0.StartPoint() + temp.normal * length;
            temp = lineseg2_0.Direction();
            temp = temp.normal;
            point2 endPnt = lineseg2_0.EndPoint() + temp.normal * length;
            lineseg2 result = new lineseg2(startPnt, endPnt);
            return result;
        }

        /// <summary>
        /// Unlike line2.Clone, this hides the base method and returns a lineseg2. It still shares
        /// the endpoint objects.
        /// </summary>
        public lineseg2 Clone()
        {
            return new lineseg2(this.StartPoint(), this.EndPoint());
        }

        /// <summary>
        /// Hides the line version and clamps to the segment. The projection is measured from the
        /// midpoint and limited to half the length, so points beyond an end are measured to that
        /// end point.
        /// </summary>
        public double DistanceTo(point2 point2_2)
        {
            point2 midPnt = this.MidPoint();
            vector2 direction = this.Direction();
            double num = this.length / 2;
            point2 closestPnt = new point2();
            vector2 vector = point2_2 - midPnt;
            double dotProduct = direction.DotProduct(vector);
            if ((-num) >= dotProduct)
            {
                closestPnt = (midPnt - direction * num);
            }
            else if (dotProduct >= num)
            {
                closestPnt = (midPnt + direction * num);
            }
            else
            {
                closestPnt = (midPnt + direction * dotProduct);
            }
            vector = closestPnt - point2_2;
            return vector.length;
        }

        /// <summary>
        /// The lineseg2 test must come before the line2 test, because every lineseg2 is also a
        /// line2. Found points are appended to list_0.
        /// </summary>
        public override bool Intersect(entity2 entity2_0, ref List<point2> list_0, GeomTol geomTol_0)
        {
            if (entity2_0 is lineseg2)
            {
                point2 item = new point2();
                bool flag = IntersectWith((lineseg2)entity2_0, out item, geomTol_0.pointtol);
                if (flag)
                {
                    list_0.Add(item);
                }
                return flag;
            }
            if (entity2_0 is line2)
            {
                point2 value = new point2();
                bool flag2 = IntersectWith((line2)entity2_0, out value, geomTol_0.pointtol);
                if (flag2)
                {
                    list_0.Add(value);
                }
                return flag2;
            }
            if (entity2_0 is arc2)
            {
                arc2 arc = (arc2)entity2_0;
                point2 item = new point2();
                point2 value = new point2();
                // The count from the arc is the number of line hits. Each hit must also lie on
                // this segment to be kept.
                int num = arc.IntersectWith((line2)this, ref item, ref value, geomTol_0);
                if (num == 0)
                {
                    return false;
                }
                if (1 == num)
                {
                    if (IsOn(item, geomTol_0.pointtol))
                    {
                        list_0.Add(item);
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (2 == num)
                    {
                        int countBefore = list_0.Count;
                        if (IsOn(item, geomTol_0.pointtol))
                        {
                            list_0.Add(item);
                        }
                        if (IsOn(value, geomTol_0.pointtol))
                        {
                            list_0.Add(value);
                        }
                        // This compares against the count before the call, so only hits added
                        // here make this return true.
                        return list_0.Count > countBefore;
                    }
                    return false;
                }
            }
            else
            {
                if (!(entity2_0 is circle2))
                {
                    return false;
                }
                circle2 circle = (circle2)entity2_0;
                point2 item = new point2();
                point2 value = new point2();
                int num2 = circle.IntersectWith((line2)this, ref item, ref value, geomTol_0);
                if (num2 == 0)
                {
                    return false;
                }
                if (1 == num2)
                {
                    if (IsOn(item, geomTol_0.pointtol))
                    {
                        list_0.Add(item);
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (2 == num2)
                    {
                        int countBefore = list_0.Count;
                        if (IsOn(item, geomTol_0.pointtol))
                        {
                            list_0.Add(item);
                        }
                        if (IsOn(value, geomTol_0.pointtol))
                        {
                            list_0.Add(value);
                        }
                        return list_0.Count > countBefore;
                    }
                    return false;
                }
            }
        }

        public bool IntersectWith(line2 line, out point2 point2_2, double double_0)
        {
            
            // Intersects the infinite lines first, then requires the point to lie on both. If the
            // argument is a lineseg2, its overridden IsOn applies and the check is clamped to its
            // ends.
            return base.IntersectWith(line, out point2_2, double_0) && this.IsOn(point2_2, double_0) && line.IsOn(point2_2, double_0);
        }

        public bool IntersectWith(lineseg2 line_seg, out point2 point2_2, double double_0)
        {
            return base.IntersectWith(line_seg, out point2_2, double_0) && this.IsOn(point2_2, double_0) && line_seg.IsOn(point2_2, double_0);
        }

        /// <summary>
        /// 判断点是否在两线端点内
        /// </summary>
        /// <param name="point"></param>
        /// <param name="double_0"></param>
        /// <returns></returns>
        public override bool IsOn(point2 point, double double_0)
        {
            // Uses the clamped segment distance, so a point is on the segment only within double_0
            // of the part between the endpoints.
            return DistanceTo(point) < double_0;
        }

        /// <summary>
        /// 平移两端点
        /// </summary>
        /// <param name="vector2_0"></param>
        /// <returns></returns>
        public new lineseg2 TransformBy(vector2 vector2_0)
        {
            // Rewraps the result as a lineseg2, because the base method returns a plain line2.
            line2 line = base.TransformBy(vector2_0);
            return new lineseg2(line.StartPoint(), line.EndPoint());
        }

    }
}
