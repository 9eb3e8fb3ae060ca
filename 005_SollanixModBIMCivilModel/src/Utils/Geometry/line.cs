/*
 * Defines 3D and 2D line types. The 2D line2 treats its two points as an unbounded line through
 * them: distance, closest point, intersection and the colinear and parallel tests all work on that
 * line, with direction as the unit vector from start to end. Endpoints are held as point2
 * references; constructors, Set and Clone store them without copying, so several lines can share
 * the same point objects. Mirror, rotate, scale and matrix transforms clone and then act on those
 * shared points, while translation builds new ones.
 */
using System;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    /// <summary>
    /// 3D Lines
    /// </summary>
    public class line : entity
    {
        public line() { }


    }

    /// <summary>
    /// 2D Lines
    /// </summary>
    public class line2 : entity2
    {
        point2 _start = null;

        point2 _end = null;

        public line2()
        {
            _start = new point2();
            _end = new point2();
        }

        /// <summary>
        /// Takes the source's point objects themselves, so both lines share endpoints.
        /// </summary>
        public line2(line2 source)
        {
            _start = source.StartPoint();
            _end = source.EndPoint();
        }

        public line2(point2 start, point2 end)
        {
            _start = start;
            _end = end;
        }

        public line2(point2 start, vector2 offset)
        {
            _start = start;
            _end = new point2(start + offset);
        }

        /// <summary>
        /// 重写等于方法
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator ==(line2 left, line2 right)
        {
            // Two nulls are equal and a single null is unequal; otherwise start must match start
            // and end must match end.
            return ((object)left == null && (object)right == null) || (((object)left != null && (object)right != null) && ((left.StartPoint() == right.StartPoint()) && (left.EndPoint() == right.EndPoint())));
        }

        /// <summary>
        /// 重写不等于方法
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator !=(line2 left, line2 right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Shallow: the copy holds this line's point objects, not new ones.
        /// </summary>
        public line2 Clone()
        {
            line2 copy = new line2();
            copy._start = _start;
            copy._end = _end;
            return copy;
        }

        /// <summary>
        /// 得到线外点到线上最近点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public point2 ClosestPointTo(point2 point)
        {
            // Projects onto the unbounded line, so the result can lie past either end; start
            // (0,0), end (2,0) and point (5,3) give distanceAlong 5 and result (5,0).
            vector2 pt = point - _start;
            double distanceAlong = this.Direction().DotProduct(pt);
            return (_start + this.Direction() * distanceAlong);
        }

        /// <summary>
        /// 得到线方向单位向量
        /// </summary>
        /// <returns></returns>
        public vector2 Direction()
        {
            line2 temp = Clone();
            return (temp._end - temp._start).normal;
        }

        /// <summary>
        /// 点到线距离减去两个端点点距离
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public double DistanceTo(point2 point)
        {
            // Perpendicular distance to the unbounded line, found from the same projection as
            // ClosestPointTo; for (0,0)-(2,0) and point (5,3) it is 3.
            vector2 tempVector = point - _start;
            double dotProduct = this.Direction().DotProduct(tempVector);
            tempVector = _start + this.Direction() * dotProduct - point;
            return tempVector.length;
        }

        /// <summary>
        /// 线线最近点距离
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public double DistanceTo(line2 line)
        {
            // With unit directions, dotProd is minus the cosine of the angle between the lines and
            // equ is its squared sine.
            vector2 dir_this = this.Direction();
            vector2 dir_that = line.Direction();
            vector2 diff = _start - line.StartPoint();
            double dotProd = -dir_this.DotProduct(dir_that);
            double dotFir = diff.DotProduct(dir_this);
            double dotDiff = diff.Square();
            double equ = Math.Abs(1 - dotProd * dotProd);
            double squaredDistance;
            // Lines that are not parallel always cross, so their distance is zero.
            if (equ >= GeomUtil.ZERO)
            {
                double dotSec = -diff.DotProduct(dir_that);
                double dotReq = 1 / equ;
                squaredDistance = 0;
            }
            else
            {
                // For parallel lines the squared distance is |diff|² minus the square of diff's
                // part along this line. For (0,0)-(1,0) against a line starting at (3,2), diff is
                // (-3,-2), dotFir is -3 and dotDiff is 13, giving 13 - 9 = 4 and a distance of 2.
                double dotSec = -dotFir;
                squaredDistance = dotFir * dotSec + dotDiff;
            }
            // Abs keeps a tiny negative value from rounding out of Sqrt.
            return Math.Sqrt(Math.Abs(squaredDistance));
        }

        public override point2 EndPoint()
        {
            return _end;
        }

        /// <summary>
        /// 继承父类Equals方法进行判断
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool Equals(object value)
        {
            // A non-line2 argument becomes null and compares unequal, since this is never null.
            return this == (value as line2);
        }
        /// <summary>
        /// 继承父类GetHashCode方法进行判断
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // == compares the endpoints through the tolerant vector2 ==, and point hashes are
            // per object, so only a shared value keeps equal lines on equal hashes.
            return 0;
        }

        /// <summary>
        /// 相交方法
        /// </summary>
        /// <param name="line"></param>
        /// <param name="interPnt"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IntersectWith(line2 line, out point2 interPnt, double tolerance)
        {
            // Solves start + s·dir_this = line.start + t·dir_that for s over the unbounded lines.
            vector2 dir_this = this.Direction();
            vector2 dir_that = line.Direction();
            vector2 diff = StartPoint() - line.StartPoint();
            double dotProd = -dir_this.DotProduct(dir_that);
            double dotFir = diff.DotProduct(dir_this);
            double dotDiff = diff.Square();
            double equ = Math.Abs(1 - dotProd * dotProd);
            // Same parallel threshold as DistanceTo. The tolerance argument is not used here.
            if (equ >= GeomUtil.ZERO)
            {
                double dotSec = -diff.DotProduct(dir_that);
                double dotReq = 1 / equ;
                // For this line (0,0)-(1,0) and line (2,-1)-(2,1), diff is (-2,1), dotProd is 0,
                // dotFir is -2, dotSec is -1 and equ is 1, so s = 2 and the point is (2,0).
                double s = (dotProd * dotSec - dotFir) * dotReq;
                interPnt = StartPoint() + dir_this * s;
                return true;
            }
            else
            {
                // Parallel lines give no point; interPnt is null after false.
                interPnt = null;
                return false;
            }
        }

        /// <summary>
        /// 判断两线是否共线，考虑公差
        /// </summary>
        /// <param name="line"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsColinearTo(line2 line, GeomTol tolerance)
        {
            bool isColinear;
            // Colinear needs parallel directions and both of line's endpoints within pointtol of
            // this unbounded line. IsParallelTo needs both at least pointtol away, so only
            // endpoints lying exactly pointtol off pass both tests.
            if (line.Direction().IsParallelTo(this.Direction(), tolerance))
            {
                double distToStart = this.DistanceTo(line.StartPoint());
                double distToEnd = this.DistanceTo(line.EndPoint());
                isColinear = Math.Max(distToStart, distToEnd) <= tolerance.pointtol;
            }
            else
            {
                isColinear = false;
            }
            return isColinear;
        }

        /// <summary>
        /// 判断两组点是否重叠
        /// </summary>
        /// <param name="other"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsEqualTo(line2 other, double tolerance)
        {
            // Start is matched with start and end with end, so a reversed copy is not equal.
            return StartPoint().IsEqualTo(other.StartPoint(), tolerance) && EndPoint().IsEqualTo(other.EndPoint(), tolerance);
        }

        /// <summary>
        /// 判断点是否在线上：根据和线外一点的距离判断
        /// </summary>
        /// <param name="point"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public override bool IsOn(point2 point, double tolerance)
        {
            // Measured to the unbounded line, so points beyond the endpoints still count as on it.
            double distance = this.DistanceTo(point);
            return (distance < tolerance) && (distance > -GeomUtil.ZERO);
        }

        /// <summary>
        /// 判断两线是否平行，考虑公差
        /// </summary>
        /// <param name="line"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsParallelTo(line2 line, GeomTol tolerance)
        {
            bool isParallel;
            if (line.Direction().IsParallelTo(this.Direction(), tolerance))
            {
                double distToStart = this.DistanceTo(line.StartPoint());
                double distToEnd = this.DistanceTo(line.EndPoint());
                isParallel = Math.Min(distToStart, distToEnd) >= tolerance.pointtol;
            }
            else
            {
                isParallel = false;
            }
            return isParallel;
        }

        /// <summary>
        /// 求线的中点
        /// </summary>
        /// <returns></returns>
        public override point2 MidPoint()
        {
            return new point2((_start.X + _end.X) / 2, (_start.Y + _end.Y) / 2);
        }

        /// <summary>
        /// 求线镜像对称直线
        /// </summary>
        /// <param name="mirrorLine"></param>
        /// <returns></returns>
        public line2 Mirror(line2 mirrorLine)
        {
            // Clone shares this line's point objects, so the MirrorTo calls act on the same points
            // this line holds; RotateBy, ScaleBy and TransformBy(matrix3) work the same way.
            line2 refLine = Clone();
            refLine._start.MirrorTo(mirrorLine);
            refLine._end.MirrorTo(mirrorLine);
            return refLine;
        }

        /// <summary>
        /// 任意点旋转后直线坐标
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="center"></param>
        /// <returns></returns>
        public line2 RotateBy(double angle, point2 center)
        {
            line2 refLine = Clone();
            refLine._start.RotateTo(center, angle);
            refLine._end.RotateTo(center, angle);
            return refLine;
        }

        /// <summary>
        /// 任意点缩放后直线坐标
        /// </summary>
        /// <param name="scaleFactor"></param>
        /// <param name="center"></param>
        /// <returns></returns>
        public line2 ScaleBy(double scaleFactor, point2 center)
        {
            line2 refLine = Clone();
            refLine._start.ScaleBy(scaleFactor, center);
            refLine._end.ScaleBy(scaleFactor, center);
            return refLine;
        }

        public void Set(point2 start, point2 end)
        {
            // Stores the given objects rather than copies, so the line shares them with the
            // caller.
            _start = start;
            _end = end;
        }

        public void Set(point2 start, vector2 offset)
        {
            _start = start;
            // This line shares start itself, while the end point is a new sum.
            _end = start + offset;
        }

        public override point2 StartPoint()
        {
            return _start;
        }

        public override string ToString()
        {
            return "LineSeg[" + this.StartPoint().ToString() + "," + this.EndPoint().ToString() + "]";
        }

        /// <summary>
        /// 任意矩阵变换后直线坐标
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public line2 TransformBy(matrix3 matrix)
        {
            line2 refLine = Clone();
            refLine._start.Transform(matrix);
            refLine._end.Transform(matrix);
            return refLine;
        }

        /// <summary>
        /// 平移后直线坐标
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public line2 TransformBy(vector2 offset)
        {
            line2 refLine = Clone();
            // Reassigns the copy's fields to the sums instead of calling anything on the shared
            // point objects.
            refLine._start = refLine._start + offset;
            refLine._end = refLine._end + offset;
            return refLine;
        }

    }
}
