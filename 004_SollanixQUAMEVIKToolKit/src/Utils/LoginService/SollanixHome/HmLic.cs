/*
 * Gives managed access to a native licensing library under the Common Files folder. The
 * constructor creates a loader only when the library file exists. Each wrapper then resolves its
 * export by name on every call and invokes it. With no loader, methods return a sentinel (-999 for
 * ints, false for bools) or do nothing. Login passes the main window handle taken from
 * ShareFunctions, while ShowMemberInfo uses whatever handle the caller gives.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome
{
    public class HmLic
    {
        /// <summary>
        /// Null when the file was absent or creating the loader threw; every method checks it
        /// before use.
        /// </summary>
        private DllInvoke di;

        public delegate bool HmLic_DogReady();
        public delegate int HmLic_GetLastError(StringBuilder buff, int buffSize);
        public delegate bool HmLic_IsEnable();
        public delegate int HmLic_Login(IntPtr handle);
        public delegate void HmLic_Logout();
        public delegate int HmLic_QueryFeature(int fID);
        public delegate int HmLic_QueryFeatures(int[] fIDs);
        public delegate bool HmLic_ShowMemberInfo(IntPtr handle);

        public HmLic()
        {
            if (IsLibEnable())
            {
                try
                {
                    // The catch covers exceptions from the DllInvoke constructor only. A load that
                    // fails by returning a zero handle still leaves di non-null.
                    di = new DllInvoke(Sollanix_HmLic_Dll);
                }
                catch (Exception)
                {
                    di = null;
                }
            }
        }

        /// <summary>
        /// Common Program Files\sollanix\&lt;product&gt;\&lt;version&gt;\&lt;dll name&gt;. If the
        /// product name is empty, that folder is left out.
        /// </summary>
        public string Sollanix_HmLic_Dll => Path.Combine(GetHmLicDllPath_Common(BraletorInfo.product_name), BraletorInfo.version_in_regedit, BraletorInfo.dll_hmlicense_name);

        /// <summary>
        /// Shows only that a loader exists, not that export lookups on it will succeed.
        /// </summary>
        public bool IsDllLoaded => di != null;

        public int GetLastError(StringBuilder buff, int buffSize)
        {
            // -999 is this wrapper's own value for no loader; otherwise the native function's
            // return code is passed through unchanged.
            int result = -999;
            if (di != null)
            {
                result = ((HmLic_GetLastError)di.Invoke("HmLic_GetLastError", typeof(HmLic_GetLastError)))(buff, buffSize);
            }
            return result;
        }

        public bool IsDogReady()
        {
            bool result = false;
            if (di != null)
            {
                result = ((HmLic_DogReady)di.Invoke("HmLic_DogReady", typeof(HmLic_DogReady)))();
            }
            return result;
        }

        public bool IsEnable()
        {
            bool result = false;
            if (di != null)
            {
                result = ((HmLic_IsEnable)di.Invoke("HmLic_IsEnable", typeof(HmLic_IsEnable)))();
            }
            return result;
        }

        public bool IsLibEnable()
        {
            // The path is rebuilt from BraletorInfo on each access, so the check follows the
            // current values.
            if (string.IsNullOrEmpty(Sollanix_HmLic_Dll))
            {
                return false;
            }
            return File.Exists(Sollanix_HmLic_Dll);
        }

        public int Login()
        {
            int result = -999;
            if (di != null)
            {
                try
                {
                    // Only Login guards its call: if the export is missing, the lookup throws, a
                    // notice about the missing hmlicense.dll is shown, and the result stays -999.
                    result = ((HmLic_Login)di.Invoke("HmLic_Login", typeof(HmLic_Login)))(handle: ShareFunctions.MainWindowHandle);
                }
                catch (Exception)
                {
                    MessageBox.Show("缺少新版hmlicense.dll动态库！", "提示");
                }
            }
            return result;
        }

        public void Logout()
        {
            if (di != null)
            {
                ((HmLic_Logout)di.Invoke("HmLic_Logout", typeof(HmLic_Logout)))();
            }
        }

        public int QueryFeature(int featureId)
        {
            int result = -999;
            if (di != null)
            {
                result = ((HmLic_QueryFeature)di.Invoke("HmLic_QueryFeature", typeof(HmLic_QueryFeature)))(featureId);
            }
            return result;
        }

        public bool ShowMemberInfo(IntPtr handle)
        {
            bool result = false;
            if (di != null)
            {
                // Works on any window handle the caller supplies, not the main window that Login
                // uses.
                result = ((HmLic_ShowMemberInfo)di.Invoke("HmLic_ShowMemberInfo", typeof(HmLic_ShowMemberInfo)))(handle);
            }
            return result;
        }

        /// <summary>
        /// Uses CommonProgramFiles, which in a 64-bit process is the 64-bit Common Files folder,
        /// unlike the single-sign-on path that asks for the x86 folder.
        /// </summary>
        private string GetHmLicDllPath_Common(string productName)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "sollanix");
            if (!string.IsNullOrEmpty(productName))
            {
                path = Path.Combine(path, productName);
            }
            return path;
        }
    }
}
