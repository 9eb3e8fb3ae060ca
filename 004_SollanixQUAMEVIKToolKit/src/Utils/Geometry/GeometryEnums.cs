/*
 * Lists geometric relations: how two pieces overlap, four directions, where a point lies against a
 * loop, and polygon clipping operations. PointLoopPosType and GpcOperation add alias names that
 * share the numbers of earlier members.
 */
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// 重叠类型
    /// </summary>
    public enum OverlapType
    {
        otNone = 0,
        otEntire = 1,
        otPartial = 2,
        otFirOnSec = 3,
        otSecOnFir = 4,
    }

    /// <summary>
    /// 方向枚举值
    /// </summary>
    public enum DirectionType
    {
        dtUp = 0,
        dtDown = 1,
        dtLeft = 2,
        dtRight = 3,
    }

    /// <summary>
    /// 点与环的位置关系
    /// </summary>
    public enum PointLoopPosType
    {
        ptOutside = 0,
        ptOnside = 1,
        ptInside = 2,
        /// <summary>
        /// Outside and Outer both alias 0 and Boundary aliases 1; inside (2) has no alias.
        /// </summary>
        Outside = ptOutside,
        Outer = ptOutside,
        Boundary = ptOnside,
    }

    public enum GpcOperation
    {
        Difference = 0,
        Intersection = 1,
        XOr = 2,
        Union = 3,
        /// <summary>
        /// GPC_INT is only another name for Intersection (1).
        /// </summary>
        GPC_INT = Intersection,
    }
}
