/*
 * Provides the geometry value types for the toolkit. TGLine3D is a line in point-direction form
 * that solves one coordinate from the other two. HyPoint2D and HyPoint3D are points with
 * tolerance-based ordering, and List.Sort uses that ordering when HyLineSeg2D.Merge combines
 * segments. The 2D and 3D segments keep their own endpoint point objects and support copying,
 * swapping, merging, bounding boxes and translation. HyCurve3D is an ordered list of 3D points.
 * Numeric comparisons go through MathCalcFunc.CompareValue with an explicit tolerance, where a
 * result of 0 is treated as equal, and lengths come from MathCalcFunc.Distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// 三维直线
    /// </summary>
    
    public struct TGLine3D
    {
        /// <summary>
        /// Direction components (l, m, n) and a fixed point (x, y, z) describe the line as (x, y,
        /// z) + t·(l, m, n). Because this is a struct, a TGLine3D passed or returned by value is a
        /// copy, so calling SetVector or SetFixedPoint on that copy leaves the original unchanged.
        /// </summary>
        private double _l, _m, _n, _x, _y, _z;
        /// <summary>
        /// x分向量
        /// </summary>
        public double l
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _l; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _l = value; }
        } 

        /// <summary>
        /// y分向量
        /// </summary>
        public double m
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _m; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _m = value; }
        } 
        /// <summary>
        /// z分向量
        /// </summary>
        public double n
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _n; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _n = value; }
        } 

        /// <summary>
        /// 定点x
        /// </summary>
        public double x
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _x = value; }
        } 
        /// <summary>
        /// 定点y
        /// </summary>
        public double y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _y = value; }
        }
        /// <summary>
        /// 定点z
        /// </summary>
        public double z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _z; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _z = value; }
        } 
        /// <summary>
        /// 设置方向向量
        /// </summary>
        /// <param name="vi"></param>
        /// <param name="vj"></param>
        /// <param name="vk"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetVector(double vi, double vj, double vk)
        {
            // The direction is stored as given, with no normalisation. The Get*Value solvers only
            // care whether each component is near zero under their ep_zero, and a zero vector
            // makes all three of them return false.
            this.l = vi;
            this.m = vj;
            this.n = vk;
        }
        /// <summary>
        /// 设置定点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFixedPoint(double x, double y, double z)
        {
            // The fixed point may be any point on the line; changing it shifts the line parallel
            // to itself and leaves the direction untouched.
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary>
        /// 根据y、z坐标求x的取值
        /// </summary>
        /// <param name="speY"></param>
        /// <param name="speZ"></param>
        /// <param name="speX"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetXValue(double speY, double speZ, out double speX, double ep_zero = 1e-6)
        {
            // Solves the point-direction form (x,y,z)+t·(l,m,n) for t using y when m is nonzero,
            // otherwise z, then applies t to x. Example: fixed point (1,2,0), direction (1,1,0),
            // speY=5 gives t=(5-2)/1=3 and speX=1+1·3=4. The parameter is taken as requested
            // minus fixed, matching the usual form, and speX is added with this.l.
            int xNZero = MathCalcFunc.CompareValue(this.l, 0, ep_zero);
            int yNZero = MathCalcFunc.CompareValue(this.m, 0, ep_zero);
            int zNZero = MathCalcFunc.CompareValue(this.n, 0, ep_zero);
            speX = 0;
            double newPara;
            // The parameter t is taken from y first, and from z only when m is near zero. When m
            // is usable, speZ is never read, so it is not checked against the line.
            if (yNZero != 0)
            {
                newPara = (speY - this.y) / this.m;
            }
            else if (zNZero != 0)
            {
                newPara = (speZ - this.z) / this.n;
            }
            else
            {
                // Here both m and n are near zero, so the requested y and z fix no single x. A
                // zero direction returns false, while a nonzero l returns true with speX left at
                // 0.
                if (xNZero == 0)
                    return false;
                else
                    return true;
            }
            // When l is near zero, speX comes out as the fixed point's x whatever t is, because
            // the requested point must then share that x.
            speX = this.x + this.l * newPara;
            return true;
        }
        /// <summary>
        /// 根据x、z坐标求y的取值
        /// </summary>
        /// <param name="speX"></param>
        /// <param name="speZ"></param>
        /// <param name="speY"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetYValue(double speX, double speZ, out double speY, double ep_zero = 1e-6)
        {
            int xNZero = MathCalcFunc.CompareValue(this.l, 0, ep_zero);
            int yNZero = MathCalcFunc.CompareValue(this.m, 0, ep_zero);
            int zNZero = MathCalcFunc.CompareValue(this.n, 0, ep_zero);
            speY = 0;
            double newPara;
            // Here t comes from x first and from z only when l is near zero. Example: fixed point
            // (0,0,0), direction (2,1,0) and speX=4 give t=(4-0)/2=2 and speY=0+1·2=2, with speZ
            // unused.
            if (xNZero != 0)
            {
                newPara = (speX - this.x) / this.l;
            }
            else if (zNZero != 0)
            {
                newPara = (speZ - this.z) / this.n;
            }
            else
            {
                // Both l and n are near zero, so y is not determined by x and z. A zero direction
                // returns false, while a nonzero m returns true with speY left at 0.
                if (yNZero == 0)
                    return false;
                else
                    return true;
            }
            speY = this.y + this.m * newPara;
            return true;
        }
        /// <summary>
        /// 根据x、y坐标求z的值
        /// </summary>
        /// <param name="speX"></param>
        /// <param name="speY"></param>
        /// <param name="speZ"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetZValue(double speX, double speY, out double speZ, double ep_zero = 1e-6)
        {
            int xNZero = MathCalcFunc.CompareValue(this.l, 0, ep_zero);
            int yNZero = MathCalcFunc.CompareValue(this.m, 0, ep_zero);
            int zNZero = MathCalcFunc.CompareValue(this.n, 0, ep_zero);
            speZ = 0;
            double newPara;
            // Here t comes from x first and from y only when l is near zero. Example: fixed point
            // (0,0,1), direction (1,0,2) and speX=3 give t=3 and speZ=1+2·3=7, with speY unused.
            if (xNZero != 0)
            {
                newPara = (speX - this.x) / this.l;
            }
            else if (yNZero != 0)
            {
                newPara = (speY - this.y) / this.m;
            }
            else
            {
                // Both l and m are near zero, so z is not determined by x and y. A zero direction
                // returns false, while a nonzero n returns true with speZ left at 0.
                if (zNZero == 0)
                    return false;
                else
                    return true;
            }
            speZ = this.z + this.n * newPara;
            return true;
        }
    }

    /// <summary>
    /// 二维点
    /// </summary>
    [DataContract(Namespace = "")]
    public class HyPoint2D : IComparable
    {
        private double _x;

        private double _y;

        /// <summary>
        /// CompareTo uses this value as its tolerance. The default and coordinate constructors set
        /// it to 0.001, as does copying a non-null point, and Assign copies it from the source.
        /// </summary>
        private double _compareEp; //坐标比较精度

        /// <summary>
        /// The default and coordinate constructors store -1 here, while the copy constructor takes
        /// the source's TopIndex.
        /// </summary>
        private int _topIndex;  //拓扑序号

        /// <summary>
        /// Each point gets its own empty lists. Assign, AssignCoor and the copy constructor never
        /// copy them, so copies start with no topology links.
        /// </summary>
        private List<int> _topIndexList; //拓扑关系表

        private List<HyPoint2D> _topPointList;  //拓扑点集

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyPoint2D()
        {
            _topIndexList = new List<int>();
            _topPointList = new List<HyPoint2D>();
            _topIndex = -1;
            _compareEp = 0.001;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyPoint2D(double x, double y)
        {
            this.X = x;
            this.Y = y;
            _topIndexList = new List<int>();
            _topPointList = new List<HyPoint2D>();
            _topIndex = -1;
            _compareEp = 0.001;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyPoint2D(HyPoint2D srcPoint)
        {
            _topIndexList = new List<int>();
            _topPointList = new List<HyPoint2D>();
            // Only TopIndex is carried over from the source; the topology lists stay the fresh
            // empty ones created above.
            _topIndex = srcPoint != null ? srcPoint.TopIndex : -1;

            // A null source yields a point at the origin with TopIndex -1.
            if (srcPoint == null)
            {
                return;
            }
            X = srcPoint.X;
            Y = srcPoint.Y;
            _compareEp = 0.001;
        }

        public int TopIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _topIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _topIndex = value;
            }
        }

        public List<int> TopologyList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _topIndexList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter replaces the list reference itself, so a list assigned from outside
                // is shared with the caller rather than copied.
                _topIndexList = value;
            }
        }

        public List<HyPoint2D> TopPointList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _topPointList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _topPointList = value;
            }
        }

        /// <summary>
        /// Only X and Y are data members of the contract, so TopIndex, CompareEP and the topology
        /// lists are left out of serialized output.
        /// </summary>
        [DataMember(Name = "X")]
        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _x = value; }
        }

        [DataMember(Name = "Y")]
        public double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _y = value; }
        }

        public double CompareEP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _compareEp; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _compareEp = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Assign(HyPoint2D srcPoint)
        {
            // Coordinates and the comparison tolerance are copied, but not TopIndex or the
            // topology lists; AssignCoor below copies the coordinates only.
            this.X = srcPoint.X;
            this.Y = srcPoint.Y;
            this.CompareEP = srcPoint.CompareEP;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignCoor(HyPoint2D srcPoint)
        {
            this.X = srcPoint.X;
            this.Y = srcPoint.Y;
        }
        /// <summary>
        /// 表示对象是否小于、等于或大于另一个上下文中的对象。
        /// 小于零，则该实例位于 obj 之前。
        /// 零，则此实例出现在 obj 中的相同位置。例如，在排序顺序中如果此实例与 obj 是相等的。
        /// 大于零，则该实例位于 obj 之后。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(object obj)
        {
            // Orders by Y first and by X only on a Y tie, both using this point's CompareEP; the
            // target's tolerance is not used. obj must be a non-null HyPoint2D, because target.Y
            // is read without a check. Example: (5,1) against (3,2) returns -1 from Y alone, even
            // though its X is larger.
            HyPoint2D target = obj as HyPoint2D;
            //当前点
            int compareY = MathCalcFunc.CompareValue(this.Y, target.Y, this.CompareEP);
            if (compareY < 0)
                return -1;
            if (compareY > 0)
                return 1;

            // X is consulted only when CompareValue reports the Y values as 0 within CompareEP. A
            // tie on both axes returns 0, so near-coincident points sort as equal.
            int compareX = MathCalcFunc.CompareValue(this.X, target.X, this.CompareEP);
            if (compareX < 0)
                return -1;
            if (compareX > 0)
                return 1;
            return 0;
        }
        /// <summary>
        /// 基于平移法在二维平面上移动点
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(double offsetX, double offsetY)
        {
            // Translation happens in place, so every holder of this object, such as a segment
            // whose endpoint it is, sees the new coordinates.
            X += offsetX;
            Y += offsetY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCoordinate(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    /// <summary>
    /// 三维点
    /// </summary>
    [DataContract(Namespace = "")]
    public class HyPoint3D : IComparable
    {
        /// <summary>
        /// Index is serialized as "Ind" alongside X, Y and Z. The default and coordinate
        /// constructors set it to -1, as does copying a non-null point.
        /// </summary>
        private int _index;
        private double _x;
        private double _y;
        private double _z;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyPoint3D()
        {
            this.Index = -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyPoint3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Index = -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyPoint3D(HyPoint3D srcPoint)
        {
            if (srcPoint == null)
            {
                return;
            }
            X = srcPoint.X;
            Y = srcPoint.Y;
            Z = srcPoint.Z;
            // The copy takes the coordinates only; Index is reset to -1 rather than copied from
            // the source.
            this.Index = -1;
        }

        [DataMember(Name = "Ind")]
        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _index; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _index = value; }
        }
        [DataMember(Name = "X")]
        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _x = value; }
        }

        [DataMember(Name = "Y")]
        public double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _y = value; }
        }

        [DataMember(Name = "Z")]
        public double Z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _z; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _z = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Assign(HyPoint3D srcPoint)
        {
            // Unlike AssignCoor, Assign also copies Index.
            this.X = srcPoint.X;
            this.Y = srcPoint.Y;
            this.Z = srcPoint.Z;
            this.Index = srcPoint.Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignCoor(HyPoint3D srcPoint)
        {
            this.X = srcPoint.X;
            this.Y = srcPoint.Y;
            this.Z = srcPoint.Z;
        }
        /// <summary>
        /// 比较两个3D点
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(object obj)
        {
            HyPoint3D target = obj as HyPoint3D;

            // Orders by Z, then Y, then X, each with a fixed tolerance of 0.001 rather than a
            // per-point setting, and Index plays no part. obj must be a non-null HyPoint3D.
            // Example: (9,9,1) against (0,0,2) returns -1 from Z alone.
            int compareZ = MathCalcFunc.CompareValue(this.Z, target.Z, 0.001);
            if (compareZ < 0)
                return -1;
            if (compareZ > 0)
                return 1;

            int compareY = MathCalcFunc.CompareValue(this.Y, target.Y, 0.001);
            if (compareY < 0)
                return -1;
            if (compareY > 0)
                return 1;

            int compareX = MathCalcFunc.CompareValue(this.X, target.X, 0.001);
            if (compareX < 0)
                return -1;
            if (compareX > 0)
                return 1;
            return 0;
        }

        /// <summary>
        /// 比较两个3D点在YX平面上的值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareYX(object obj)
        {
            HyPoint3D target = obj as HyPoint3D;

            // Uses the same Y-then-X order as HyPoint2D.CompareTo but ignores Z, so two points
            // that differ only in height compare as 0.
            int compareY = MathCalcFunc.CompareValue(this.Y, target.Y, 0.001);
            if (compareY < 0)
                return -1;
            if (compareY > 0)
                return 1;

            int compareX = MathCalcFunc.CompareValue(this.X, target.X, 0.001);
            if (compareX < 0)
                return -1;
            if (compareX > 0)
                return 1;
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExchangeCoordinate(ref HyPoint3D point)
        {
            // This point's coordinates are saved first because AssignCoor overwrites them before
            // point receives them. Index values stay with their objects, so only positions are
            // swapped.
            double x = this.X;
            double y = this.Y;
            double z = this.Z;
            this.AssignCoor(point);
            point.X = x;
            point.Y = y;
            point.Z = z;
        }

        /// <summary>
        /// 基于平移算法在3D空间移动当前点
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="offsetZ"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(double offsetX, double offsetY, double offsetZ)
        {
            X += offsetX;
            Y += offsetY;
            Z += offsetZ;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCoordinate(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
    /// <summary>
    /// 二维线段
    /// </summary>
    public class HyLineSeg2D
    {
        /// <summary>
        /// Every constructor builds new HyPoint2D instances for the endpoints. The EndPoint
        /// setters, however, store whatever reference they are given, which can then be shared with
        /// the caller.
        /// </summary>
        private HyPoint2D _endPoint1;
        private HyPoint2D _endPoint2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyLineSeg2D()
        {
            _endPoint1 = new HyPoint2D();
            _endPoint2 = new HyPoint2D();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyLineSeg2D(HyLineSeg2D srcSeg2D)
        {
            // Points are built from the source's coordinates only, so TopIndex, topology and
            // CompareEP start fresh as -1, empty and 0.001.
            _endPoint1 = new HyPoint2D(srcSeg2D.EndPoint1.X, srcSeg2D.EndPoint1.Y);
            _endPoint2 = new HyPoint2D(srcSeg2D.EndPoint2.X, srcSeg2D.EndPoint2.Y);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyLineSeg2D(HyPoint2D point1, HyPoint2D point2)
        {
            // This goes through the HyPoint2D copy constructor, which keeps each source's TopIndex
            // but not its topology lists; a null point gives an endpoint at the origin.
            _endPoint1 = new HyPoint2D(point1);
            _endPoint2 = new HyPoint2D(point2);
        }

        public HyPoint2D EndPoint1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _endPoint1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _endPoint1 = value; }
        }

        public HyPoint2D EndPoint2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _endPoint2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _endPoint2 = value; }
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="src"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Assign(HyLineSeg2D src)
        {
            // Values are copied into the existing endpoint objects rather than replacing them, so
            // references to EndPoint1 and EndPoint2 held elsewhere see the new values. A null src
            // leaves the segment unchanged.
            if (src != null)
            {
                EndPoint1.Assign(src.EndPoint1);
                EndPoint2.Assign(src.EndPoint2);
            }
        }
        /// <summary>
        /// 线段的长度
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetLength()
        {
            return MathCalcFunc.Distance(_endPoint1, _endPoint2);
        }

        /// <summary>
        /// 合并线段
        /// </summary>
        /// <param name="lineSeg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Merge(HyLineSeg2D lineSeg)
        {
            // The four endpoints are sorted with HyPoint2D.CompareTo (Y, then X), and the smallest
            // and largest become the new endpoints, whether or not the segments are collinear or
            // overlap. Example: (0,0)-(2,0) merged with (1,0)-(3,0) sorts by X to 0,1,2,3 and
            // yields (0,0)-(3,0).
            if (lineSeg == null)
                return;
            //合并排序
            List<HyPoint2D> mergeList = new List<HyPoint2D>() { EndPoint1, EndPoint2, lineSeg.EndPoint1, lineSeg.EndPoint2 };
            //若重合排列是相同的
            mergeList.Sort();
            // Copies are taken because mergeList holds this segment's own endpoint objects, and
            // assigning EndPoint1 first could overwrite the point later read as mergeList[3]. The
            // copies also carry CompareEP 0.001, which Assign then writes into both endpoints.
            HyPoint2D start = new HyPoint2D(mergeList[0]);
            HyPoint2D end = new HyPoint2D(mergeList[3]);
            this.EndPoint1.Assign(start);
            this.EndPoint2.Assign(end);
        }
    }
    /// <summary>
    /// 三维线段
    /// </summary>
    [DataContract(Namespace = "")]
    public class HyLineSeg3D
    {
        /// <summary>
        /// The endpoints are serialized through these private fields as "EP1" and "EP2", each
        /// carrying the HyPoint3D members X, Y, Z and Ind.
        /// </summary>
        [DataMember(Name = "EP1")]
        private HyPoint3D _endPoint1;
        [DataMember(Name = "EP2")]
        private HyPoint3D _endPoint2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyLineSeg3D()
        {
            _endPoint1 = new HyPoint3D();
            _endPoint2 = new HyPoint3D();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyLineSeg3D(HyLineSeg3D srcSeg3D)
        {
            // Points are rebuilt from coordinates, so the copied segment's endpoints have Index -1
            // rather than the source's indices.
            _endPoint1 = new HyPoint3D(srcSeg3D.EndPoint1.X, srcSeg3D.EndPoint1.Y, srcSeg3D.EndPoint1.Z);
            _endPoint2 = new HyPoint3D(srcSeg3D.EndPoint2.X, srcSeg3D.EndPoint2.Y, srcSeg3D.EndPoint2.Z);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyLineSeg3D(HyPoint3D point1, HyPoint3D point2)
        {
            // The HyPoint3D copy constructor resets Index to -1, so endpoint indices are not
            // carried over from point1 and point2.
            _endPoint1 = new HyPoint3D(point1);
            _endPoint2 = new HyPoint3D(point2);
        }

        public HyPoint3D EndPoint1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _endPoint1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _endPoint1 = value; }
        }

        public HyPoint3D EndPoint2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _endPoint2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _endPoint2 = value; }
        }
        /// <summary>
        /// 使线段清空
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Only the coordinates are zeroed; the endpoints keep their Index values.
            EndPoint1.SetCoordinate(0, 0, 0);
            EndPoint2.SetCoordinate(0, 0, 0);
        }
        /// <summary>
        /// 使线段两端点交换
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExchangeEndPoint()
        {
            // All of EndPoint1's values, including Index, are saved first because Assign
            // overwrites them. The swap happens inside the existing point objects, so an outside
            // reference to EndPoint1 now reads the former EndPoint2 values.
            double tempX = EndPoint1.X;
            double tempY = EndPoint1.Y;
            double tempZ = EndPoint1.Z;
            int index = EndPoint1.Index;
            EndPoint1.Assign(EndPoint2);
            EndPoint2.X = tempX; EndPoint2.Y = tempY; EndPoint2.Z = tempZ;
            EndPoint2.Index = index ;
        }

        /// <summary>
        /// 获取三维线段的包围盒
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyBox GetBox()
        {
            // The box starts from whatever HyBox.Init sets. Each axis minimum or maximum is
            // replaced only when CompareValue with tolerance 1e-6 reports an endpoint coordinate
            // beyond it. Example: if Init starts each min above and each max below the data,
            // endpoints (1,5,0) and (3,2,4) give X 1..3, Y 2..5 and Z 0..4.
            HyBox box = default(HyBox);
            box.Init();
            if (MathCalcFunc.CompareValue(EndPoint1.X, box.MinX, 1e-6) < 0)
                box.MinX = EndPoint1.X;
            if (MathCalcFunc.CompareValue(EndPoint1.X, box.MaxX, 1e-6) > 0)
                box.MaxX = EndPoint1.X;
            if (MathCalcFunc.CompareValue(EndPoint2.X, box.MinX, 1e-6) < 0)
                box.MinX = EndPoint2.X;
            if (MathCalcFunc.CompareValue(EndPoint2.X, box.MaxX, 1e-6) > 0)
                box.MaxX = EndPoint2.X;

            if (MathCalcFunc.CompareValue(EndPoint1.Y, box.MinY, 1e-6) < 0)
                box.MinY = EndPoint1.Y;
            if (MathCalcFunc.CompareValue(EndPoint1.Y, box.MaxY, 1e-6) > 0)
                box.MaxY = EndPoint1.Y;
            if (MathCalcFunc.CompareValue(EndPoint2.Y, box.MinY, 1e-6) < 0)
                box.MinY = EndPoint2.Y;
            if (MathCalcFunc.CompareValue(EndPoint2.Y, box.MaxY, 1e-6) > 0)
                box.MaxY = EndPoint2.Y;

            if (MathCalcFunc.CompareValue(EndPoint1.Z, box.MinZ, 1e-6) < 0)
                box.MinZ = EndPoint1.Z;
            if (MathCalcFunc.CompareValue(EndPoint1.Z, box.MaxZ, 1e-6) > 0)
                box.MaxZ = EndPoint1.Z;
            if (MathCalcFunc.CompareValue(EndPoint2.Z, box.MinZ, 1e-6) < 0)
                box.MinZ = EndPoint2.Z;
            if (MathCalcFunc.CompareValue(EndPoint2.Z, box.MaxZ, 1e-6) > 0)
                box.MaxZ = EndPoint2.Z;
            return box;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetLength()
        {
            return MathCalcFunc.Distance(_endPoint1, _endPoint2);
        }

        /// <summary>
        /// 平移法在空间移动线段
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="offsetZ"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(double offsetX, double offsetY, double offsetZ)
        {
            // Both endpoints move by the same offsets, so the segment's length and direction are
            // unchanged.
            EndPoint1.Move(offsetX, offsetY, offsetZ);
            EndPoint2.Move(offsetX, offsetY, offsetZ);
        }
    }
    /// <summary>
    /// 三维曲线
    /// </summary>
    public class HyCurve3D
    {
        /// <summary>
        /// These are the curve's points in insertion order. Points are stored by reference, so
        /// changing a point after Add also changes the curve.
        /// </summary>
        private List<HyPoint3D> _items;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyCurve3D()
        {
            _items = new List<HyPoint3D>();
        }
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _items.Count;
            }
        }

        public HyPoint3D this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An out-of-range index returns null instead of throwing, so callers must check
                // the result.
                if (i >= 0 && i < _items.Count)
                {
                    return _items[i];
                }
                else
                {
                    return null;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Out-of-range writes are silently ignored; the indexer cannot append, which only
                // Add does.
                if (i >= 0 && i < _items.Count)
                {
                    _items[i] = value;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(HyPoint3D point)
        {
            _items.Add(point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(double x, double y, double z)
        {
            // The point is created with Index -1, like any point built from coordinates.
            HyPoint3D point = new HyPoint3D(x, y, z);
            _items.Add(point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(HyPoint3D point)
        {
            // List.Remove matches with Equals, which HyPoint3D does not override, so only the
            // first occurrence of this same instance is removed. A point with equal coordinates
            // but a different instance, or a point not in the list, leaves the curve unchanged.
            _items.Remove(point);
        }
    }
}
