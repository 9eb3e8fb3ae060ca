/*
 * An enum with the single member lsPrepare, whose value is 0.
 */
namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
    /// <summary>
    /// 监听执行环境状态
    /// </summary>
    public enum ListenerStatus
    {
        lsPrepare
    }
}
