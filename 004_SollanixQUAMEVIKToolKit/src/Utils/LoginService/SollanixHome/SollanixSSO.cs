/*
 * Wraps a native single-sign-on library that stores and reads a user name and password. As with
 * the licensing wrapper, the library is loaded only if its file exists, here under the 32-bit
 * Common Files folder, and each export is resolved by name on every call. Without a loader, the
 * methods return false or do nothing. Init is the only method that changes Effective, and none of
 * the calls catch export lookup failures.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome
{
    public class SollanixSSO
    {
        private readonly DllInvoke di;

        /// <summary>
        /// Once set to true nothing here resets it, not even Release.
        /// </summary>
        private bool effective;

        public delegate bool SollanixSSO_Init(string url);
        public delegate bool SollanixSSO_Read(StringBuilder user, StringBuilder password, int buffsize);
        public delegate void SollanixSSO_Release();
        public delegate bool SollanixSSO_Write(string user, string password);

        public SollanixSSO()
        {
            if (IsLibEnable())
            {
                try
                {
                    // Any exception from creating the loader leaves di null, so IsDllLoaded
                    // reports false and every method falls back to its default.
                    di = new DllInvoke(Sollanix_HmSSO_Dll);
                }
                catch (Exception)
                {
                    di = null;
                }
            }
        }

        public bool Effective
        {
            get => effective;
            private set => effective = value;
        }

        /// <summary>
        /// Common Program Files (x86)\sollanix\SSOClient\&lt;version&gt;\HmSSO.dll.
        /// </summary>
        public string Sollanix_HmSSO_Dll => Path.Combine(GetHmSSODllPath_Common("SSOClient"), BraletorInfo.version_in_regedit, "HmSSO.dll");

        public bool IsDllLoaded => di != null;

        public bool Init(string url)
        {
            bool result = false;
            if (di != null)
            {
                result = ((SollanixSSO_Init)di.Invoke("SollanixSSO_Init", typeof(SollanixSSO_Init)))(url);
                // Set whatever the native call returns, so Effective means Init reached a loaded
                // library, not that it succeeded.
                Effective = true;
            }
            return result;
        }

        public bool IsLibEnable()
        {
            if (string.IsNullOrEmpty(Sollanix_HmSSO_Dll))
            {
                return false;
            }
            return File.Exists(Sollanix_HmSSO_Dll);
        }

        /// <summary>
        /// The native side fills user and password. buffsize is passed through as given, so both
        /// builders need at least that capacity.
        /// </summary>
        public bool Read(StringBuilder user, StringBuilder password, int buffsize)
        {
            bool result = false;
            if (di != null)
            {
                result = ((SollanixSSO_Read)di.Invoke("SollanixSSO_Read", typeof(SollanixSSO_Read)))(user, password, buffsize);
            }
            return result;
        }

        public void Release()
        {
            if (di != null)
            {
                ((SollanixSSO_Release)di.Invoke("SollanixSSO_Release", typeof(SollanixSSO_Release)))();
            }
        }

        public bool Write(string user, string password)
        {
            bool result = false;
            if (di != null)
            {
                result = ((SollanixSSO_Write)di.Invoke("SollanixSSO_Write", typeof(SollanixSSO_Write)))(user, password);
            }
            return result;
        }

        private string GetHmSSODllPath_Common(string productName)
        {
            // CommonProgramFilesX86 selects the 32-bit Common Files folder on 64-bit Windows,
            // whatever the bitness of the process.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "sollanix");
            if (!string.IsNullOrEmpty(productName))
            {
                path = Path.Combine(path, productName);
            }
            return path;
        }
    }
}
