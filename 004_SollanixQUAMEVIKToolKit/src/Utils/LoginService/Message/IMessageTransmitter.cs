/*
 * Describes messages between processes. RemotingMessageType names startup, shutdown and other
 * events. IMessageTransmitter exposes the current user, login state and remaining days, and sends
 * one such message. Each event has its own parameterless handler delegate.
 */
using System.Runtime.Remoting.Messaging;

using NLog;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Message
{
    /// <summary>
    /// 进程间消息传递中的消息类型枚举
    /// </summary>
    public enum RemotingMessageType
    {
        /// <summary>
        /// Numbering starts at 1 and runs to 8 in declared order, with Unknown at -1; inserting a
        /// member renumbers every later one.
        /// </summary>
        HBQDStartedUp = 1,                          //浏览版启动事件
        HBMCStartedUp,                              //模型校验启动事件
        HBQDShutdown,                               //浏览版退出事件
        SwitchUser,                                //切换用户事件
        AboutMember,
        NetDogSetting,                              //网络锁配置窗口事件
        HBCVStartedUp,
        HBCVShutdown,
        Unknown = -1
    }

    /// <summary>
    /// 消息传递接口类
    /// </summary>
    public interface IMessageTransmitter
    {
        int Add(int x);

        int count();

        string GetCurUser();

        /// <summary>
        /// Gives the current user's id as a long, next to GetCurUser, which gives the user as a
        /// string.
        /// </summary>
        long GetCurUserId();

        bool GetIsLogged();

        /// <summary>
        /// 计算剩余天数
        /// </summary>
        /// <param name="memberTypeCode">
        ///     <para>默认0 or 无转义      '非会员'</para>
        ///     <para>1                     '试用会员'</para>
        ///     <para>2                     '企业会员'</para>
        ///     <para>3                     '专业会员'</para>
        ///     <para>4, 6                  '学生会员'</para>
        /// </param>
        int QueryRestDays(int memberTypeCode);

        /// <summary>
        /// Takes a single RemotingMessageType and returns nothing, so the sender gets no result
        /// back from this call.
        /// </summary>
        void SendRemotingMessage(RemotingMessageType messageType);
    }

    /// <summary>
    /// Each of these eight parameterless delegates matches one RemotingMessageType member other
    /// than Unknown; none carries data, so a handler learns only which event occurred.
    /// </summary>
    public delegate void AboutMemberEventHandler();

    public delegate void HBCVShutdownEventHandler();

    public delegate void HBCVStartedEventHandler();

    public delegate void HBMCStartedEventHandler();

    public delegate void HBQDShutdownEventHandler();

    public delegate void HBQDStartedEventHandler();

    public delegate void NetDogSettingEventHandler();

    public delegate void SwitchUserEventHandler();
}
