/*
 * Side of a curve that a point lies on: left, right, or on the curve.
 */
namespace Sollanix.QUAMEVIK.Model.Constants
{
    /// <summary>
    /// 点相对曲线的位置
    /// </summary>
    public enum PointPosition
    {
        Left,
        Right,
        On
    }
}
