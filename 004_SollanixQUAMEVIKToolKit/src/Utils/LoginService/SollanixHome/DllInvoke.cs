/*
 * Holds one native library handle for the object's lifetime: the constructor loads it, Invoke
 * turns named exports into delegates of a given type, and the finalizer frees it. Delegates from
 * Invoke must not be used after this object is collected.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome
{
    public class DllInvoke
    {
        private readonly IntPtr hLib;

        public DllInvoke(string dllPath)
        {
            // LoadLibrary signals failure with a zero handle rather than an exception, so
            // construction succeeds even if the library cannot be loaded.
            hLib = LoadLibrary(dllPath);
        }

        ~DllInvoke()
        {
            FreeLibrary(hLib);
        }

        public Delegate Invoke(string apiName, Type t)
        {
            IntPtr addr = GetProcAddress(hLib, apiName);
            return Marshal.GetDelegateForFunctionPointer(addr, t);
        }

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr lib);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr lib, string funcName);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);
    }
}
