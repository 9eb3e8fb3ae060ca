using System;
using System.Threading;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin
{
    /// <summary>
    /// Watches the online session once per heartbeat: a failed heartbeat counts as a lost
    /// connection, a session without a current user as a kick-out. Runs until SetStop is raised.
    /// </summary>
    public class CheckLoginStatusThread
    {
        /// <summary>
        /// 心跳间隔（秒）
        /// </summary>
        public long Internal { get; set; }

        public bool SetStop { get; set; }

        public void run()
        {
            while (!SetStop)
            {
                for (long waited = 0; waited < Math.Max(Internal, 1) && !SetStop; waited++)
                {
                    Thread.Sleep(1000);
                }

                if (SetStop)
                {
                    return;
                }

                try
                {
                    if (SollanixHome.SollanixHome_GetHeartBeatTime() == 0)
                    {
                        LicenseManager.ShowNetExceptionMsg();
                    }
                    else if (SollanixHome.SollanixHome_GetCurUserID() <= 0)
                    {
                        LicenseManager.ShowTickout();
                    }
                }
                catch (Exception)
                {
                    LicenseManager.ShowNetExceptionMsg();
                }
            }
        }
    }
}
