using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    /// <summary>
    /// 最小包围盒算法
    /// </summary>
    public class OBBAlgorithm
    {
        private GeomTol geomTol;

        /// <summary>
        /// 几何公差赋值
        /// </summary>
        /// <param name="tolerance"></param>
        public OBBAlgorithm(GeomTol tolerance)
        {
            geomTol = new GeomTol();
            this.geomTol = tolerance;
        }

        /// <summary>
        /// 给定X方向的最小包围盒，X方向自行确定
        /// </summary>
        /// <param name="input"></param>
        /// <param name="obbXVec"></param>
        /// <returns></returns>
        public OBoundingBox2 GetOBB(List<point2> input, vector2 obbXVec)
        {
            OBoundingBox2 result;
            try
            {
                List<point2> hullPoints = new List<point2>();
                //获取凸包顶点列表
                HullConvex2 convexHull = new HullConvexAlgorithm(this.geomTol).GetConvexHull(input);
                // A null hull means no box can be built, so the method returns null.
                if (convexHull != null)
                {
                    hullPoints = convexHull.Points;
                    OBoundingBox2 oboundingBox = new OBoundingBox2();
                    BoundingRectangle rect = new BoundingRectangle();
                    //给定的OBB边X方向为obbXVec
                    int index = 0;
                    // With 4 hull vertices the loop visits 1, 2 and 3, then stops when next wraps
                    // to 0.
                    int next = 1 % hullPoints.Count;
                    vector2 vector = obbXVec.normal;
                    vector2 perp = vector.perp;
                    // Extents are measured relative to the anchor vertex, which projects to 0 on
                    // both axes, so 0.0 is a valid starting min and max.
                    double minX = 0.0;
                    double maxX = 0.0;
                    double minY = 0.0;
                    double maxY = 0.0;
                    // The hull is walked starting from the vertex after the anchor hullPoints[0] until
                    // the index wraps back to the anchor. A single-vertex hull skips the loop and
                    // gives zero extents. An empty hull throws on the modulo by zero, and the
                    // catch turns that into null.
                    while (index != next)
                    {
                        point2 offset = hullPoints[next] - hullPoints[index];
                        // The direction is normalised first, so each projection is a true length
                        // along the requested X axis.
                        double projX = this.Dot(offset.X, offset.Y, vector.X, vector.Y);
                        minX = Math.Min(minX, projX);
                        maxX = Math.Max(maxX, projX);
                        double projY = this.Dot(offset.X, offset.Y, perp.X, perp.Y);
                        minY = Math.Min(minY, projY);
                        maxY = Math.Max(maxY, projY);
                        next = (next + 1) % hullPoints.Count;
                    }
                    rect = new BoundingRectangle(hullPoints[index], vector, perp, minX, maxX, minY, maxY);
                    if (!rect.isValid)
                    {
                        result = null;
                    }
                    else
                    {
                        oboundingBox._min = rect.MinCorner();
                        oboundingBox._max = rect.MaxCorner();
                        oboundingBox._xVec = rect.xAxis;
                        oboundingBox._yVec = rect.yAxis;
                        oboundingBox._xlength = rect.Width();
                        oboundingBox._ylength = rect.Height();
                        result = oboundingBox;
                    }
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 最小包围盒
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public OBoundingBox2 GetOBB(List<point2> input)
        {
            OBoundingBox2 result;
            try
            {
                List<point2> hullPoints = new List<point2>();
                //获取凸包顶点列表
                HullConvex2 convexHull = new HullConvexAlgorithm(this.geomTol).GetConvexHull(input);
                if (convexHull != null)
                {
                    hullPoints = convexHull.Points;
                    OBoundingBox2 oBoundingBox = new OBoundingBox2();
                    BoundingRectangle best = new BoundingRectangle();
                    //第一层循环,尝试每一个边为OBB X轴方向
                    for (int i = 0; i < hullPoints.Count; i++)
                    {
                        // index starts at the edge end and walks the hull until it returns to i.
                        // Every vertex other than hullPoints[i] is projected, and hullPoints[i] itself
                        // contributes the initial zero.
                        int index = (i + 1) % hullPoints.Count;
                        // The edge direction becomes the box X axis. Its perpendicular becomes Y.
                        vector2 normal = (hullPoints[index] - hullPoints[i]).normal;
                        vector2 vector = normal.perp;
                        // 比较点与直线几何关系，求出极值
                        double minX = 0.0;
                        double maxX = 0.0;
                        double minY = 0.0;
                        double maxY = 0.0;
                        //第二层循环
                        while (i != index)
                        {
                            point2 offset = hullPoints[index] - hullPoints[i];
                            double projX = this.Dot(offset.X, offset.Y, normal.X, normal.Y);
                            minX = Math.Min(minX, projX);
                            maxX = Math.Max(maxX, projX);
                            double projY = this.Dot(offset.X, offset.Y, vector.X, vector.Y);
                            minY = Math.Min(minY, projY);
                            maxY = Math.Max(maxY, projY);
                            index = (index + 1) % hullPoints.Count;
                        }
                        BoundingRectangle candidate = new BoundingRectangle(hullPoints[i], normal, vector, minX, maxX, minY, maxY);
                        // A candidate replaces the best only when the tolerance-aware sign says it
                        // is smaller. Near-ties therefore keep the earliest edge. The first
                        // candidate is always taken, because best starts unset.
                        if (!best.isValid || this.Sign(candidate.Area() - best.Area()) < 0)
                        {
                            best = candidate;
                        }
                    }
                    // When the width is below the height beyond tolerance, the box is rebuilt with
                    // the extra true flag. Width and height are also what fill _xlength and
                    // _ylength below.
                    if (this.Sign(best.Width() - best.Height()) < 0)
                    {
                        best = new BoundingRectangle(best.origin, best.xAxis, best.yAxis, best.minX, best.maxX, best.minY, best.maxY, true);
                    }
                    oBoundingBox._min = best.MinCorner();
                    oBoundingBox._max = best.MaxCorner();
                    oBoundingBox._xVec = best.xAxis;
                    oBoundingBox._yVec = best.yAxis;
                    oBoundingBox._xlength = best.Width();
                    oBoundingBox._ylength = best.Height();
                    // This uses the centroid of the raw input points, not of the hull, so interior
                    // points also influence the chosen orientation.
                    vector2 v = this.Centroid(input) - (vector2)oBoundingBox.Center;
                    v.Normalize();
                    double dot = v.DotProduct(oBoundingBox._xVec);
                    // If the input centroid lies toward the positive X side of the box centre,
                    // both axes are reversed. This keeps the orientation deterministic for a given
                    // point set. A difference within tolerance leaves the box as is.
                    if (this.Sign(dot) > 0)
                    {
                        //说明偏离到OBB第三象限，坐标系反向
                        oBoundingBox.Flip();
                    }
                    result = oBoundingBox;
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                result = null;
            }
            return result;
        }
        //叉乘
        private double Cross(double x1, double y1, double x2, double y2)
        {
            return x1 * y2 - x2 * y1;
        }
        //点乘
        private double Dot(double x1, double y1, double x2, double y2)
        {
            return x1 * x2 + y1 * y2;
        }

        //按公差取符号
        private int Sign(double value)
        {
            int result;
            // Values within geomTol.vectol of zero count as zero, so every comparison in this
            // class is tolerance-aware rather than exact.
            if (Math.Abs(value) < this.geomTol.vectol)
            {
                result = 0;
            }
            else if (value <= 0.0)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }
            return result;
        }

        //计算点集中心点
        private point2 Centroid(List<point2> points)
        {
            double sumX = 0.0;
            double sumY = 0.0;
            foreach (point2 value in points)
            {
                sumX += value.X;
                sumY += value.Y;
            }
            // An empty list divides by zero in double arithmetic and gives NaN, not an exception.
            return new point2(sumX / (double)points.Count, sumY / (double)points.Count);
        }
    }

    /// <summary>
    /// An Oriented(非轴向) Bounding Box (OBB)
    /// 带方向的最小包围盒
    /// </summary>
    public class OBoundingBox2
    {
        /// <summary>
        /// strict maximum in graphic coordinates
        /// 图形坐标系严格最大点
        /// </summary>
        public point2 _max;
        /// <summary>
        /// strict minimum in graphic coordinates
        /// 图形坐标系严格最小点
        /// </summary>
        public point2 _min;
        /// <summary>
        /// non-precise box length
        /// 实际的长度(非精度长度）
        /// </summary>
        public double _xlength;
        /// <summary>
        /// X axis direction, unit vector
        /// </summary>
        public vector2 _xVec;
        /// <summary>
        /// non-precise box length
        /// </summary>
        public double _ylength;
        /// <summary>
        /// graphic coordinates axis
        /// 图形坐标系下的坐标轴，单位向量
        /// </summary>
        public vector2 _yVec;

        /// <summary>
        /// The constructor
        /// 构造
        /// </summary>
        public OBoundingBox2()
        {
            _max = new point2();
            _min = new point2();
            _xVec = new vector2();
            _yVec = new vector2();
        }

        /// <summary>
        /// The constructor
        /// 构造，基于其它包围盒拷贝
        /// </summary>
        /// <param name="source"></param>
        public OBoundingBox2(OBoundingBox2 source)
        {
            _max = new point2();
            _min = new point2();
            _xVec = new vector2();
            _yVec = new vector2();
            _min = new point2(source._min);
            _max = new point2(source._max);
            _xVec = new vector2(source._xVec);
            _yVec = new vector2(source._yVec);
            _xlength = source._xlength;
            _ylength = source._ylength;
        }
        /// <summary>
        /// 计算重心（图形坐标系）
        /// The box centroid (in graphic coords)
        /// </summary>
        public point2 Center
        {
            get
            {
                // The midpoint of the two stored corners, so it depends only on _min and _max, not
                // on the axes.
                return new point2((_min.X + _max.X) / 2.0, (_min.Y + _max.Y) / 2.0);
            }
        }

        /// <summary>
        /// 翻转
        /// Reverses both axes and swaps the minimum and maximum points
        /// 坐标轴反向，最小点与最大点互换
        /// </summary>
        public void Flip()
        {
            // Negating both axes and swapping the corners describes the same rectangle from the
            // opposite corner. The lengths stay valid.
            _xVec = -_xVec;
            _yVec = -_yVec;
            point2 max = _max;
            _max = _min;
            _min = max;
        }
    }

    /// <summary>
    /// point2 2-dimension point class
    /// 二维点类
    /// </summary>
    public class point2 : vector2
    {
        /// <summary>
        /// 零点
        /// </summary>
        public point2()
        {
            _x = 0.0;
            _y = 0.0;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public point2(double x, double y) : base(x, y)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="point"></param>
        public point2(point2 point)
        {
            // A null source leaves the coordinates at their default values.
            if ((vector2)point != (vector2)null)
            {
                _x = point.X;
                _y = point.Y;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="source"></param>
        public point2(vector2 source) : base(source)
        {
        }

        /// <summary>
        /// 点与向量的运算+
        /// </summary>
        /// <param name="point"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static point2 operator +(point2 point, vector2 offset)
        {
            double x = point.X + offset.X;
            double y = point.Y + offset.Y;
            vector2 vector = new vector2(x, y);
            point2 result;
            if (vector != (vector2)null)
            {
                result = new point2(vector.X, vector.Y);
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 点与向量的运算-
        /// </summary>
        /// <param name="point"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static point2 operator -(point2 point, vector2 offset)
        {
            double x = point.X - offset.X;
            double y = point.Y - offset.Y;
            vector2 vector = new vector2(x, y);
            point2 result;
            if (vector != (vector2)null)
            {
                result = new point2(vector.X, vector.Y);
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 拷贝自己
        /// </summary>
        /// <returns></returns>
        public point2 Clone()
        {
            return new point2(this);
        }
        /// <summary>
        /// 点到点的距离
        /// Compute the distance from this point to another point
        /// </summary> 
        /// <param name="other"></param>
        /// <returns></returns>
        public double DistanceTo(point2 other)
        {
            double dx = X - other.X;
            double dy = Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// 点到直线（斜线方式）的距离
        /// Compute the distance from this point to a specified line (represented by a point and a direction vector)
        /// </summary>
        /// <param name="point"></param>
        /// <param name="vdir"></param>
        /// <returns></returns>
        public double DistanceToLine(point2 point, vector2 vdir)
        {
            // The cross-product magnitude is divided by the direction length, so vdir must be
            // nonzero but need not be normalised.
            return Math.Abs(vdir.CrossProduct((vector2)(this - (vector2)point)).Length / vdir.length);
        }

        /// <summary>
        /// 点到线段的距离
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public double DistanceToLineSegment(point2 start, point2 end)
        {
            vector2 segment = end - (vector2)start;
            vector2 toStart = this - (vector2)start;
            vector2 toEnd = this - (vector2)end;
            // ProjectToLine returns the offset from toStart to its foot on the line through the
            // origin along segment. In other words, this is the perpendicular from this point to
            // the segment's line.
            vector2 perpendicular = ProjectToLine(toStart as point2, segment);
            // Adding the perpendicular back gives the foot point relative to start.
            vector2 projection = perpendicular + toStart;
            double result;
            // The foot lies on the segment only if it points the same way as the segment and is no
            // longer than it. Otherwise the nearer endpoint gives the distance.
            if (projection * segment >= 0.0 && projection.length <= segment.length)
            {
                result = perpendicular.length;
            }
            else if (toStart.length < toEnd.length)
            {
                result = toStart.length;
            }
            else
            {
                result = toEnd.length;
            }
            return result;
        }

        /// <summary>
        ///点到面的距离
        /// Compute the distance from this point to a specified plane (represented by a point and a normal vector)
        /// </summary>
        /// <param name="vbase"></param>
        /// <param name="vnormal"></param>
        /// <returns></returns>
        public double DistanceToPlane(vector2 vbase, vector2 vnormal)
        {
            // A signed result: positive on the side the normal points to, negative on the other.
            // vnormal need not be unit length but must be nonzero.
            return (vector2)(this - vbase) * vnormal / vnormal.length;
        }

        /// <summary>
        /// 判断两点相等
        /// </summary>
        /// <param name="other"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsEqualTo(point2 other, double tolerance)
        {
            // A strict comparison, so a distance exactly equal to the tolerance counts as unequal.
            return DistanceTo(other) < tolerance;
        }

        /// <summary>
        /// 点的镜像变换
        /// Create a new point that is the mirror of the point with respect to another point
        /// </summary>
        /// <param name="center"></param>
        /// <returns></returns>
        public point2 MirrorTo(point2 center)
        {
            double distance = DistanceTo(center);
            vector2 vector = center - this;
            // Steps past center by the same distance along the direction from this point, which
            // equals 2*center - this. For example, (0,0) mirrored about (1,1) gives (2,2).
            return new point2((vector2)(center + vector.normal * distance));
        }

        /// <summary>
        /// 点的镜像变换
        /// </summary>
        /// <param name="point"></param>
        /// <param name="vdir"></param>
        /// <returns></returns>
        public point2 MirrorTo(point2 point, vector2 vdir)
        {
            // ProjectToLine returns an offset vector, so adding it to this point gives the foot on
            // the line, which is the mirror centre.
            point2 projected = this + (vector2)ProjectToLine(this - (vector2)point, vdir);
            return MirrorTo(projected);
        }
        /// <summary>
        /// 点关于直线的镜像变换
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public point2 MirrorTo(line2 line)
        {
            return new point2();
        }

        /// <summary>
        /// 矩阵与点的乘积
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public point2 Product(matrix3 matrix, point2 point)
        {
            // An affine 3x3 multiply: the third row is not used and no perspective divide is
            // applied.
            double x = matrix[0][0] * point.X + matrix[0][1] * point.Y + matrix[0][2];
            double y = matrix[1][0] * point.X + matrix[1][1] * point.Y + matrix[1][2];
            return new point2(x, y);
        }

        /// <summary>
        /// 点到直线的投影
        /// 这样得到的是相对投影向量
        /// </summary>
        /// <param name="point"></param>
        /// <param name="vdir"></param>
        /// <returns></returns>
        public point2 ProjectToLine(point2 point, vector2 vdir)
        {
            // (p·d / d·d)·d is the projection of p onto the line through the origin along d, and
            // subtracting p gives the offset from p to that foot. For p=(1,2) and d=(1,0) the
            // result is (1,0)-(1,2) = (0,-2).
            return new point2((vector2)point * vdir / vdir.Square() * vdir - (vector2)point);
        }

        /// <summary>
        /// 围绕一点(二维平面）
        /// </summary>
        /// <param name="center"></param>
        /// <param name="rotate"></param>
        /// <returns></returns>
        public point2 RotateTo(point2 center, double rotate)
        {
            // The rotation is applied to the offset from the centre, and the centre is added back,
            // so center stays fixed.
            vector2 vector = this - (vector2)center;
            vector = vector.RotateTo(rotate);
            return new point2(center + vector);
        }

        /// <summary>
        /// 点按比例变换
        /// </summary>
        /// <param name="scaleFactor"></param>
        /// <param name="center"></param>
        /// <returns></returns>
        public point2 ScaleBy(double scaleFactor, point2 center)
        {
            // Scaling is about center, not the origin. For this=(3,1), centre (1,1) and factor
            // 2, the result is (5,1).
            double x = X - center.X;
            double y = Y - center.Y;
            return new point2(x * scaleFactor + center.X, y * scaleFactor + center.Y);
        }

        /// <summary>
        /// 计算到点的距离的平方
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public double SquDistanceTo(point2 other)
        {
            // Skips the square root, for comparisons where only ordering matters.
            double dx = X - other.X;
            double dy = Y - other.Y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// 转换向量
        /// </summary>
        /// <returns></returns>
        public vector2 ToVector()
        {
            return new vector2(X, Y);
        }

        /// <summary>
        /// 点的矩阵变换
        /// </summary>
        /// <param name="leftMatrix"></param>
        /// <returns></returns>
        public point2 Transform(matrix3 leftMatrix)
        {
            // Only the upper two rows are used, so any projective part of the matrix is ignored.
            double x = leftMatrix[0][0] * X + leftMatrix[0][1] * Y + leftMatrix[0][2];
            double y = leftMatrix[1][0] * X + leftMatrix[1][1] * Y + leftMatrix[1][2];
            return new point2(x, y);
        }
    }

    /// <summary>
    /// point3
    /// 三维点
    /// </summary>
    public class point3 : vector3
    {
        /// <summary>
        /// 零点
        /// </summary>
        public point3()
        {
            _x = 0.0;
            _y = 0.0;
            _z = 0.0;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public point3(double x, double y, double z) : base(x, y, z)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="source"></param>
        public point3(vector3 source) : base(source)
        {
        }

        /// <summary>
        /// 点到点的距离
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public double DistanceTo(point3 other)
        {
            double dx = X - other.X;
            double dy = Y - other.Y;
            double dz = Z - other.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// 点到直线的距离
        /// </summary>
        /// <param name="point"></param>
        /// <param name="vdir"></param>
        /// <returns></returns>
        public double DistanceToLine(point3 point, vector3 vdir)
        {
            return Math.Abs(vdir.CrossProduct((vector3)this - (vector3)point).Length / vdir.Length);
        }

        /// <summary>
        /// 点到线段的距离
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public double DistanceToLineSegment(point3 start, point3 end)
        {
            // Same foot-on-segment test as the 2D version, in three dimensions.
            vector3 segment = (vector3)end - (vector3)start;
            vector3 toStart = (vector3)this - (vector3)start;
            vector3 toEnd = (vector3)this - (vector3)end;
            vector3 perpendicular = ProjectToLine(new point3(toStart), segment);
            vector3 projection = perpendicular + toStart;
            double result;
            if (projection * segment >= 0.0 && projection.Length <= segment.Length)
            {
                result = perpendicular.Length;
            }
            else if (toStart.Length < toEnd.Length)
            {
                result = toStart.Length;
            }
            else
            {
                result = toEnd.Length;
            }
            return result;
        }

        /// <summary>
        /// 点到面的距离
        /// </summary>
        /// <param name="vbase"></param>
        /// <param name="vnormal"></param>
        /// <returns></returns>
        public double DistanceToPlane(vector3 vbase, vector3 vnormal)
        {
            // A signed distance along vnormal, which must be nonzero. Its sign tells which side of
            // the plane the point is on.
            return ((vector3)this - vbase) * vnormal / vnormal.Length;
        }

        /// <summary>
        /// 点到点的镜像变换
        /// </summary>
        /// <param name="center"></param>
        /// <returns></returns>
        public point3 MirrorTo(point3 center)
        {
            double distance = DistanceTo(center);
            vector3 v = (vector3)center - (vector3)this;
            // Gives 2*center - this, which reflects this point through center.
            return new point3((vector3)center+ v.Normal* distance);
        }

        /// <summary>
        /// 点的镜像到直线修正
        /// </summary>
        /// <param name="point"></param>
        /// <param name="vdir"></param>
        /// <returns></returns>
        public point3 MirrorTo(point3 point, vector3 vdir)
        {
            point3 projected = new point3((vector3)this + ProjectToLine(new point3((vector3)this - (vector3)point), vdir));
            return MirrorTo(projected);
        }

        /// <summary>
        /// 点的投影变换
        /// </summary>
        /// <param name="point"></param>
        /// <param name="vdir"></param>
        /// <returns></returns>
        public point3 ProjectToLine(point3 point, vector3 vdir)
        {
            // Returns the offset from point to its foot on the line through the origin along vdir,
            // not the foot itself.
            return new point3((vector3)point * vdir / vdir.Square() * vdir - (vector3)point);
        }

        /// <summary>
        /// 绕一轴 线的旋转（图形坐标系）
        /// </summary>
        /// <param name="axisPoint"></param>
        /// <param name="vdir"></param>
        /// <param name="rotate"></param>
        /// <returns></returns>
        public point3 RotateTo(point3 axisPoint, vector3 vdir, double rotate)
        {
            // The rotation matrix built about the axis through axisPoint is applied as a left
            // multiply by Transform.
            matrix4 matrix = matrix4.Rotate(rotate, vdir, axisPoint);
            return Transform(matrix);
        }

        /// <summary>
        /// 点到点的距离的平方
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public double SquDistanceTo(point3 other)
        {
            double dx = X - other.X;
            double dy = Y - other.Y;
            double dz = Z - other.Z;
            return dx * dx + dy * dy + dz * dz;
        }

        /// <summary>
        /// 转化为向量
        /// </summary>
        /// <returns></returns>
        public vector3 ToVector()
        {
            return new vector3(X, Y, Z);
        }

        /// <summary>
        /// 点的矩阵变换(左乘)
        /// </summary>
        /// <param name="leftside"></param>
        /// <returns></returns>
        public point3 Transform(matrix4 leftside)
        {
            // An affine 4x4 multiply: the fourth row is not used and no homogeneous divide is
            // applied.
            double x = leftside[0][0] * X + leftside[0][1] * Y + leftside[0][2] * Z + leftside[0][3];
            double y = leftside[1][0] * X + leftside[1][1] * Y + leftside[1][2] * Z + leftside[1][3];
            double z = leftside[2][0] * X + leftside[2][1] * Y + leftside[2][2] * Z + leftside[2][3];
            return new point3(x, y, z);
        }
    }
}
