/*
 * Keeps one shared progress window for long operations and blocks input to the host window while
 * it is open. ShowProgressWindow creates and shows the window, makes it owned by the host through
 * InitDialogBehavior, then disables the host with user32 EnableWindow. CloseProgressWindow
 * re-enables the host, closes the window and clears the reference. CreateProgressBar opens the
 * window on first use, and ProcessMessages forwards to the window's DoEvents.
 */
#region

using System;
using System.Runtime.InteropServices;

#endregion

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public static class ThreadingProgressHelper
    {
        #region  Properties

        /// <summary>
        /// This is null whenever no progress window is open. The methods below check it before use.
        /// </summary>
        public static ProgressWindow ThreadingProgressWindow
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        #endregion

        #region  Methods

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        public static extern bool EnableWindow(IntPtr hwnd, bool bEnable);

        /// <summary>
        ///     close progress bar
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CloseProgressWindow()
        {
            // The cached host handle is re-enabled first, and this happens even when no progress
            // window exists.
            EnableWindow(ShareFunctions.MainWindowHandle, true);
            ThreadingProgressWindow?.Close();
            ThreadingProgressWindow = null;
        }

        /// <summary>
        ///     create a progress bar in a progress window
        /// </summary>
        /// <param name="title"> progress bar name </param>
        /// <param name="maxValue"> progress bar length </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IProgress<int> CreateProgressBar(string title, int maxValue)
        {
            if (ThreadingProgressWindow == null)
            {
                ShowProgressWindow();
            }

            // Returns the IProgress<int> that callers report progress through, bounded by
            // maxValue.
            return ThreadingProgressWindow.CreateProgressBar(title, maxValue, 0);
        }

        /// <summary>
        ///     (local) message processing class
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ProcessMessages()
        {
            ThreadingProgressWindow?.DoEvents();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShowProgressWindow()
        {
            ThreadingProgressWindow = new ProgressWindow();
            ThreadingProgressWindow.Show();
            ShareFunctions.InitDialogBehavior(ThreadingProgressWindow);
            // This must follow InitDialogBehavior, which refreshes the cached handle that this
            // call disables.
            EnableWindow(ShareFunctions.MainWindowHandle, false);
        }

        #endregion
    }
}
