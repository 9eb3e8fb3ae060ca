using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome
{
    /// <summary>
    /// The online member service of the native SollanixHome library, found through the home folder
    /// that LoginController puts on PATH. Where the library is absent every call throws
    /// DllNotFoundException, and the callers take that as not signed in.
    /// </summary>
    public static class SollanixHome
    {
        private const string DllName = "SollanixHome.dll";

        /// <summary>
        /// 0 when signed in, -5 when the user is signed in elsewhere, otherwise an error.
        /// </summary>
        [DllImport(DllName)]
        public static extern int SollanixHome_Login(string userName, string password, string productGuid, string version);

        [DllImport(DllName)]
        public static extern void SollanixHome_Logout();

        [DllImport(DllName)]
        public static extern int SollanixHome_GetLastError(StringBuilder buff, int buffSize);

        /// <summary>
        /// The remaining days of the member type: above 0 usable, 0 expired, below 0 no right.
        /// </summary>
        [DllImport(DllName)]
        public static extern int SollanixHome_QueryFeature(int memberTypeCode);

        [DllImport(DllName)]
        public static extern void SollanixHome_SetURL(string url);

        [DllImport(DllName)]
        public static extern void SollanixHome_EnableHttpProxy(string address, string userName, string password, int port);

        [DllImport(DllName)]
        public static extern void SollanixHome_DisableHttpProxy();

        [DllImport(DllName)]
        public static extern bool SollanixHome_ShowKickUser(IntPtr owner);

        [DllImport(DllName)]
        public static extern void SollanixHome_ShowInfo(IntPtr owner, string userName, string product, string version);

        /// <summary>
        /// The heartbeat interval of the session in seconds, 0 when it is not registered.
        /// </summary>
        [DllImport(DllName)]
        public static extern long SollanixHome_GetHeartBeatTime();

        [DllImport(DllName)]
        public static extern int SollanixHome_GetCurUser(StringBuilder userName, int buffSize);

        [DllImport(DllName)]
        public static extern long SollanixHome_GetCurUserID();
    }
}
