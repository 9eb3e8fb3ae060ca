/*
 * Turns a named export of a native library into a managed delegate of type T by loading the module
 * and looking up the function's address.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    internal class FunctionLoader
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);

        public static Delegate LoadFunction<T>(string dllPath, string functionName)
        {
            IntPtr hModule = LoadLibrary(dllPath);
            IntPtr intPtr = GetProcAddress(hModule, functionName);
            // The result is typed as Delegate, so callers cast it to T; a missing export yields a
            // zero pointer, which GetDelegateForFunctionPointer rejects by throwing.
            return Marshal.GetDelegateForFunctionPointer(intPtr, typeof(T));
        }
    }
}
