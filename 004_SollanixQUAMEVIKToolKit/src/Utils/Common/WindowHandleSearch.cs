using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// 查找 Revit 主窗口句柄
    /// </summary>
    public static class WindowHandleSearch
    {
        /// <summary>
        /// The main window of the host process.
        /// </summary>
        public static IWin32Window MainWindowHandle => new WindowHandle(Process.GetCurrentProcess().MainWindowHandle);

        private class WindowHandle : IWin32Window
        {
            public WindowHandle(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
