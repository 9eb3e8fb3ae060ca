/*
 * Exposes a native encryption library's string functions and wraps them in instance methods that
 * return null or false instead of throwing. The caller supplies both StringBuilders, and the
 * native code writes its result into outStr. Any managed exception, such as a missing DLL, is
 * caught and handed to ConsoleLog. The class derives from MarshalByRefObject, so it can also be
 * used across application domains.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Cipher
{
    public class HyCryptionLib : MarshalByRefObject
    {
        /// <summary>
        /// With Ansi marshaling the native side receives narrow strings. The buffer it writes into
        /// is sized from outStr's capacity, so that capacity must be large enough for the result.
        /// </summary>
        [DllImport("BIMCryption.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "DecryptString")]
        public static extern void DecryptString(StringBuilder srcStr, StringBuilder outStr);

        [DllImport("BIMCryption.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "DecryptStringToFile")]
        public static extern void DecryptStringToFile(string srcStr, string outFileNamePath);

        [DllImport("BIMCryption.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "EncryptString")]
        public static extern void EncryptString(StringBuilder srcStr, StringBuilder outStr);

        /// <summary>
        /// Returns the text that the native call left in outStr, or null if the call threw.
        /// </summary>
        public string HyDll_DecryptString(StringBuilder srcStr, StringBuilder outStr)
        {
            string result = null;
            try
            {
                DecryptString(srcStr, outStr);
                result = outStr.ToString();
            }
            catch (Exception ex)
            {
                ConsoleLog(ex.Message);
            }
            return result;
        }

        public string HyDll_EncryptString(StringBuilder srcStr, StringBuilder outStr)
        {
            string result = null;
            try
            {
                EncryptString(srcStr, outStr);
                result = outStr.ToString();
            }
            catch (Exception ex)
            {
                ConsoleLog(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as the native file call returns without a managed exception. The
        /// native function reports no status, so any failure inside it still yields true.
        /// </summary>
        public bool HyDll_EncryptStringToFile(string srcStr, string outFileNamePath)
        {
            bool result = false;
            try
            {
                DecryptStringToFile(srcStr, outFileNamePath);
                result = true;
            }
            catch (Exception ex)
            {
                ConsoleLog(ex.Message);
            }
            return result;
        }

        private void ConsoleLog(string msg)
        {
        }
    }
}
