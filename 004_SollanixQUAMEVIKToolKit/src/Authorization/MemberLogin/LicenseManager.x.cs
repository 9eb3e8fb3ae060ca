/*
 * Runs a background login-status check and handles a lost or ticked-out login.
 * InitLoginStatusThread must run first, because it builds the CheckLoginStatusThread worker and
 * the STA thread that runs it. DoValidateRegister then reads the heartbeat interval from the home
 * service, hands it to the worker, and starts or resumes that thread. KillProc and SetThreadStop
 * stop the worker through its SetStop flag, not by ending the thread. The two Show methods share
 * the canshow flag, so a notice that arrives while one is being handled is skipped.
 */
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin
{
    public class LicenseManager
    {
        /// <summary>
        /// Cleared while a notice is being handled and set back afterwards, so a call that arrives
        /// in between does nothing.
        /// </summary>
        private static bool canshow = true;
        private static Thread checkThread;
        /// <summary>
        /// This class steers the worker only through its Internal and SetStop values.
        /// </summary>
        private static CheckLoginStatusThread loginStatusThread;
        public static Process RvtProcess;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DoValidateRegister()
        {
            var heartBeatTime = SollanixHome.SollanixHome_GetHeartBeatTime();
            // A heartbeat time of 0 means not registered: the method returns false and leaves the
            // thread and the offline flag as they are.
            if (heartBeatTime.Equals(0L))
            {
                return false;
            }
            // Set before the start or resume, so the worker's next cycle already uses the new
            // interval.
            loginStatusThread.Internal = heartBeatTime;
            // Both fields must already exist from InitLoginStatusThread; a thread that is neither
            // unstarted nor suspended is left as it is.
            if (checkThread.ThreadState == System.Threading.ThreadState.Unstarted)
            {
                checkThread.Start();
            }
            else if (checkThread.ThreadState == System.Threading.ThreadState.Suspended)
            {
                checkThread.Resume();
            }
            // A registration that passes here ends any offline USB key session flag on
            // LoginManager.
            LoginManager.Instance.LoginedOffLine = false;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitLoginStatusThread()
        {
            loginStatusThread = new CheckLoginStatusThread();
            // Created but not started; DoValidateRegister starts it once a non-zero interval is
            // known.
            checkThread = new Thread(loginStatusThread.run);
            checkThread.SetApartmentState(ApartmentState.STA);
            loginStatusThread.SetStop = false;
            if (checkThread.ThreadState == System.Threading.ThreadState.Running)
            {
                checkThread.Suspend();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KillProc()
        {
            if (loginStatusThread != null)
            {
                loginStatusThread.SetStop = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetThreadStop(bool isstop)
        {
            if (loginStatusThread != null)
            {
                loginStatusThread.SetStop = isstop;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowNetExceptionMsg()
        {
            if (canshow)
            {
                canshow = false;
                // Marks every configured product Lost and empties the usable list, then tells
                // subscribers to re-read the state.
                LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.Lost);
                LoginController.Instance.PublishLoginStateChangedMessage();
                canshow = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowTickout()
        {
            if (canshow)
            {
                canshow = false;
                // 收到登出报文后的逻辑 在Controller中处理
                try
                {
                    // A failure while downgrading permissions is swallowed, so the ticked-out
                    // dialog still appears.
                    LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.TickedOut);
                }
                catch (Exception)
                {
                }

                var winform = new TickedoutNotifyForm();
                // ShowDialog blocks until the form closes; canshow stays false for that whole
                // time.
                winform.ShowDialog();
                canshow = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ConsoleLog(string msg)
        {
        }
    }
}
