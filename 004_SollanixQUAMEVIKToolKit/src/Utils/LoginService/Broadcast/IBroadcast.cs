/*
 * Defines the login service's callback contract. An implementer exposes BroadCastEvent, whose
 * handlers receive a BroadcastMessageType, and offers BroadCastingInfo, which takes such a type.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Broadcast
{
    /// <summary>
    /// 回调类型
    /// </summary>
    public enum BroadcastMessageType
    {
        /// <summary>
        /// Numbering starts at 1, so the later types run 2 to 5; Unknown is -1, and no member has
        /// 0.
        /// </summary>
        HBQDSaveAndExit = 1,                //浏览版退出消息
        NetException,
        UserTickedout,
        LoginSuccessful,
        LoginFailed,
        // 没有此类型
        Unknown = -1,
    }

    /// <summary>
    /// 回调接口类
    /// </summary>
    public interface IBroadcast
    {
        // 事件
        event BroadCastEventHandler BroadCastEvent;

        // 方法
        void BroadCastingInfo(BroadcastMessageType messageType);

    }

    public delegate void BroadCastEventHandler(BroadcastMessageType messageType);
}
