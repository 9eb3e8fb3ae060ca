using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DataType
{
    /// <summary>
    /// Values are fixed integers so they match the numbering the native side uses; reordering
    /// changes meaning across the boundary.
    /// </summary>
    public enum EleType
    {
        /// <summary>
        /// 墙
        /// </summary>
        Ele_Wall = 0,
        /// <summary>
        /// 结构基础
        /// </summary>
        Ele_StructuralFoundation = 1,
        /// <summary>
        /// 结构梁
        /// </summary>
        Ele_Beam = 2,
        /// <summary>
        /// 建筑楼板
        /// </summary>
        Ele_Floor = 3,
        /// <summary>
        /// 结构楼板
        /// </summary>
        Ele_StructuralFloor = 4,
        /// <summary>
        /// 非结构楼板
        /// </summary>
        Ele_NoStructuralFloor = 5,
        /// <summary>
        /// 建筑柱
        /// </summary>
        Ele_Column = 6,
        /// <summary>
        /// 结构墙
        /// </summary>
        Ele_StructuralWall = 7,
        /// <summary>
        /// 非结构墙
        /// </summary>
        Ele_NoStructuralWall = 8,
        /// <summary>
        /// 结构柱
        /// </summary>
        Ele_StructuralColumn = 9,
        /// <summary>
        /// 非结构柱
        /// </summary>
        Ele_NoStructuralColumn = 10
    }

    /// <summary>
    /// What a foundation recognition view works on: the faces of an independent foundation, the
    /// layers of a pile cap shown, or a raft. The specific family is in PileCapType.
    /// </summary>
    public enum PileCapForeType
    {
        SingleSurface = 0,
        DoubleSurface = 1,
        SingleBottom = 2,
        SingleTop = 3,
        全部显示,
        承台上层及中层显示,
        承台上层及下层显示,
        承台上层及下层均显示,
        筏板Part1,
        未知
    }

    public enum PileCapType
    {
        /// <summary>
        /// 二桩承台
        /// </summary>
        承台2 = 0,
        /// <summary>
        /// 三桩承台
        /// </summary>
        承台3 = 1,
        /// <summary>
        /// 四桩承台
        /// </summary>
        承台4 = 2,
        /// <summary>
        /// 二桩斜柱承台
        /// </summary>
        承台2_变坡高 = 3,
        /// <summary>
        /// 三桩斜柱承台
        /// </summary>
        承台3_变坡高 = 4,
        /// <summary>
        /// 底板斜柱承台
        /// </summary>
        承台_底部变坡 = 5,
        未知 = 6
    }

    /// <summary>
    /// Chooses which levels a search covers; NONE is zero, so a default-initialized value means no
    /// level filter.
    /// </summary>
    public enum SearchType
    {
        NONE = 0,
        BYLEVEL = 1,
        Current_Level = 2,
        
        Down_Level = 3,
        // The names the recognition commands use for the same searches.
        SearchNothing = NONE,
        SelectLine = BYLEVEL,
        TopPlane = Current_Level,
        BasePlane = Down_Level,
        SearchCurrentToLastLevel = 4

    }

    /// <summary>
    /// Implicit numbering from kCircle = 0 means inserting a member shifts every later value that
    /// the native code reads.
    /// </summary>
    public enum ShapeId
    { 
        kCircle = 0,//圆形
        kSquare,//正方形
        kPentagon,//五边形
        kHexagon,//六边形
        kSymmetryH,//对称H
        kAxisSymmetryH,//轴对称H
        kOctagon,//八边形
        kRectangle,//矩形
        kShapeT,//T形
        kShapeL,//L型
        kShapeZ,//Z型
        kShapeX,//X型
        kShapeXZ,//十字形
        kShapeOther//其他形状
    }

    #region 内存结构体定义

    /// <summary>
    /// 工程文件
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ProExport
    {
        /// <summary>
        /// 数据结构
        /// </summary>
        public int proID;
        /// <summary>
        /// Pointer owned by the native side; it is only carried here, not freed.
        /// </summary>
        public IntPtr proVer;
    }

    /// <summary>
    /// 竖向构件参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ColumnParam
    {
        /// <summary>
        /// 参数数组
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] param;
    };
    /// <summary>
    /// 异型构件参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SpecialColumn
    {
        /// <summary>
        /// lineSize and arcSize give the element counts behind line and arc; lineOrarc records
        /// which kind each segment is.
        /// </summary>
        public int lineSize;
        public int arcSize;
        public IntPtr lineOrarc;
        public IntPtr line;
        public IntPtr arc;
    };
    /// <summary>
    /// 竖向构件导出
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ColumnExport
    {
        /// <summary>
        /// 数据结构
        /// </summary>
        public int normalcount;
        public int specialcount;
        /// <summary>
        /// Points to int values read as ShapeId, one per column.
        /// </summary>
        public IntPtr /*ShapeId*/ shapeID;
        public IntPtr rotate;
        public JHStrAry4C names;
        public IntPtr insertPt;
        public IntPtr parameters;
        public IntPtr specials;
        public IntPtr dLevel;
        public IntPtr nLevelType;
    };

    /// <summary>
    /// 承台导出数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CapTransExport
    {
        public int normalcount;
        public JHStrAry4C names;
        public IntPtr parameters;
    };
    /// <summary>
    /// 承台参数
    /// </summary>
    public struct CapTransParam
    {
        public double _width;//承台宽
        public double _height;//承台高
        public double _rotate;//旋转角度
        public pointExport _pt;//插入点
    };

    /// <summary>
    /// 基坑导出数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PostCapExport
    {
        public int normalcount;
        public JHStrAry4C names;
        public IntPtr parameters;
    };
    /// <summary>
    /// 基坑参数
    /// </summary>
    public struct PostCapParam
    {
        public double _width;//承台宽
        public double _height;//承台高
        public double _radius;//承台半径
        public double _rotate;//旋转角度
        public pointExport _pt;//插入点
    };

    /// <summary>
    /// 轴号导出数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AxisExport
    {
        public int LineCount;
        public int arcCount;
        public IntPtr Lines;
        public IntPtr Arcs;
        public IntPtr LineBubbles;
        public IntPtr ArcBubbles;
        public JHStrAry4C Names;
    };

    /// <summary>
    /// 二维数组
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SheetExport
    {
        public int RowCount;
        public int ColumnCount;
        public int ElemBytes;
        public IntPtr DataPtr;
    };

    /// <summary>
    /// 梁构件导出
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BeamExport
    {
        public int lineCount;
        public int arcCount;
        public IntPtr lines;
        public IntPtr arcs;
        public IntPtr offset;
        public IntPtr size;
        public IntPtr YuanWeioffset;
        public IntPtr YuanWeisize;
        public IntPtr IsStd;
        public IntPtr YuanWeiIsStd;
        public JHStrAry4C names;
    };

    /// <summary>
    /// Same layout as SpecialColumn; the two can be read through each other's pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Curve4C
    {
        public int lineSize;
        public int arcSize;
        public IntPtr lineOrarc;
        public IntPtr line;
        public IntPtr arc;
    };
    /// <summary>
    /// 梁截面尺寸
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BeamSize
    {
        public double width;
        public double height;
    };

    /// <summary>
    /// 墙构件导出
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WallExport
    {
        public int lineCount;
        public int arcCount;
        public IntPtr lines;
        public IntPtr arcs;
        public IntPtr width;
    };
    /// <summary>
    /// 墙中线
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WallMidLine
    {
        public int lineSize;
        public int arcSize;
        public IntPtr line;
        public IntPtr arc;
        public IntPtr lineWidth;
        public IntPtr arcWidth;
    };
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WidthArray
    {
        public int widthSize;
        public IntPtr widths;
    };

    /// <summary>
    /// 门窗导出
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WinDoorExport
    {
        public int pointCount;
        public IntPtr points;
        public IntPtr vector;
        public IntPtr DoorDirarr;
        public IntPtr DoorType;
        public IntPtr IsDoor;
        public JHStrAry4C names;
    };
    /// <summary>
    /// 房间板导出
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RoomFloorExport
    { 
        public int pointCount;
        public IntPtr points;
        public JHStrAry4C names;
    }

    /// <summary>
    /// 浮点数组
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct JHPointAry4C
    {
        /// <summary>
        /// 数组的大小
        /// </summary>
        public int ArySize;
        /// <summary>
        /// 数据指针
        /// </summary>
        public IntPtr DataPtr;
    };

    /// <summary>
    /// 面索引数组
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct JHArcAry4C
    {
        /// <summary>
        /// 数组的大小
        /// </summary>
        public int ArcSize;
        /// <summary>
        /// 数据指针
        /// </summary>
        public IntPtr ArcPtr;
    };

    /// <summary>
    /// 字符串数组
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct JHStrAry4C
    {
        /// <summary>
        /// 数组的大小
        /// </summary>
        public int ArySize;
        /// <summary>
        /// 单个字符串的大小
        /// </summary>
        public int ElemBytes;
        /// <summary>
        /// 数据指针
        /// </summary>
        public IntPtr DataPtr;
    };
    /// <summary>
    /// 线数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct LineExport
    {
        /// <summary>
        /// 数据结构
        /// </summary>
        public double X1;
        public double Y1;
        public double X2;
        public double Y2;
    };
    /// <summary>
    /// 圆弧数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ArcExport
    {
        /// <summary>
        /// 数据结构
        /// </summary>
        public double CenterX;
        public double CenterY;
        public double Radius;
        public double StartAngle;
        public double EndAngle;
        /// <summary>
        /// Int flag rather than bool so it stays 4 bytes under Pack = 1; nonzero means the arc runs
        /// reversed.
        /// </summary>
        public int IsReverse;
    };
    /// <summary>
    /// count gives the number of closed curve records ClosedCurves points to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct CloseExport
    { 
        public int count;
        public IntPtr ClosedCurves;
    }
    /// <summary>
    /// 点
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct pointExport
    {
        public double X;
        public double Y;
    };
    #endregion
}
