/*
 * Remote object through which processes share login state and notify each other. The host process
 * fills the static fields through the Set methods, and clients reach an instance over remoting to
 * read them with GetIsLogged and QueryRestDays. SendRemotingMessage turns a message type into one
 * of the static events, so subscribers in the hosting process hear messages sent through any
 * instance. User name and ID come straight from the SollanixHome native calls on each request.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Message
{
    public class MessageTransmitter : MarshalByRefObject, IMessageTransmitter
    {
        /// <summary>
        /// Static, so every instance, and therefore every remote client, reads the same values;
        /// each stays 0 until its setter runs.
        /// </summary>
        private static int cvDays;
        private static bool isLogged;
        private static int mcDays;
        private static int qdDays;

        /// <summary>
        /// Per-instance counter behind Add and count; it starts at 0 and is not shared between
        /// instances.
        /// </summary>
        private int iCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCvDays(int value)
        {
            cvDays = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsLogged(bool value)
        {
            isLogged = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMcDays(int value)
        {
            mcDays = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetQdDays(int value)
        {
            qdDays = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Add(int x)
        {
            // Example: on a fresh instance Add(5) returns 5, and a following count() returns 6.
            this.iCount += x;
            return this.iCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int count()
        {
            this.iCount++;
            return this.iCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCurUser()
        {
            // The same size, 128, is passed to the native call alongside the buffer.
            StringBuilder username = new StringBuilder(128);
            string curUser = string.Empty;

            // A negative return is treated as failure and yields an empty string, never null.
            if (SollanixHome.SollanixHome.SollanixHome_GetCurUser(username, 128) >= 0)
            {
                curUser = username.ToString();
            }
            return curUser;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetCurUserId()
        {
            return SollanixHome.SollanixHome.SollanixHome_GetCurUserID();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetIsLogged()
        {
            return isLogged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            // Returning null gives the object an unlimited lease, so the remoting lifetime manager
            // does not disconnect it while the host runs.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int QueryRestDays(int memberTypeCode)
        {
            // Each code selects one of the static day counts; for example QueryRestDays(535002)
            // returns the value last passed to SetQdDays, and any code without a case returns 0.
            switch (memberTypeCode)
            {
                case 535001:
                    return mcDays;

                case 535002:
                    return qdDays;

                case 535003:
                    return cvDays;

                default:
                    return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRemotingMessage(RemotingMessageType messageType)
        {
            // Values without a case are ignored silently. An exception thrown by a subscriber
            // propagates out of this method.
            switch (messageType)
            {
                case RemotingMessageType.HBQDStartedUp:
                    this.DoHBQDStartedUpEvent();
                    break;

                case RemotingMessageType.HBMCStartedUp:
                    this.DoHBMCStartedUpEvent();
                    break;

                case RemotingMessageType.HBQDShutdown:
                    this.DoHBQDShutdownEvent();
                    break;

                case RemotingMessageType.SwitchUser:
                    this.DoSwitchUserEvent();
                    break;

                case RemotingMessageType.AboutMember:
                    this.DoAboutMemberEvent();
                    break;

                case RemotingMessageType.NetDogSetting:
                    this.DoNetDogSettingEvent();
                    break;
                case RemotingMessageType.HBCVStartedUp:
                    this.DoHBCVStartedUpEvent();
                    break;
                case RemotingMessageType.HBCVShutdown:
                    this.DoHBCVShutdownEvent();
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoAboutMemberEvent()
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and the call cannot leave a null to invoke; the other Do methods
            // follow the same pattern.
            AboutMemberEventHandler handler = AboutMemberEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoHBCVShutdownEvent()
        {
            HBCVShutdownEventHandler handler = HBCVShutdownEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoHBCVStartedUpEvent()
        {
            HBCVStartedEventHandler handler = HBCVStartedEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoHBMCStartedUpEvent()
        {
            HBMCStartedEventHandler handler = HBMCStartedEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoHBQDShutdownEvent()
        {
            HBQDShutdownEventHandler handler = HBQDShutdownEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoHBQDStartedUpEvent()
        {
            HBQDStartedEventHandler handler = HBQDStartedEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoNetDogSettingEvent()
        {
            NetDogSettingEventHandler handler = NetDogSettingEvent;
            if (handler != null)
            {
                handler();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoSwitchUserEvent()
        {
            SwitchUserEventHandler handler = SwitchUserEvent;
            if (handler != null)
            {
                handler();
            }
        }

        // 远程事件
        public static event AboutMemberEventHandler AboutMemberEvent;

        /// <summary>
        /// Static, so handlers attach once per process rather than per instance, and fire for
        /// messages arriving through any instance.
        /// </summary>
        public static event HBCVShutdownEventHandler HBCVShutdownEvent;

        public static event HBCVStartedEventHandler HBCVStartedEvent;

        public static event HBMCStartedEventHandler HBMCStartedEvent;

        public static event HBQDShutdownEventHandler HBQDShutdownEvent;

        public static event HBQDStartedEventHandler HBQDStartedEvent;

        public static event NetDogSettingEventHandler NetDogSettingEvent;

        public static event SwitchUserEventHandler SwitchUserEvent;
    }
}
