/*
 * Kinds of external-event request; None is zero, the enum's default value.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent
{
    /// <summary>
    /// 外部事件请求类型
    /// </summary>
    public enum RequestId
    {
        None = 0,
        ExtendColumn = 1,
        ExtendWall = 2
    }
}
