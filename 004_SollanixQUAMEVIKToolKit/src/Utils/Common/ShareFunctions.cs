/*
 * Static helpers for binary search over a sorted list and for tying WPF dialogs to the host
 * application's main window. InitDialogBehavior refreshes MainWindowHandle from WindowHandleSearch
 * on every call and then makes that handle the native owner of the dialog. Until the first dialog
 * is initialized, the property stays IntPtr.Zero. ThreadingProgressHelper later reads this cached
 * handle to disable and re-enable the host window.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

#endregion

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public static class ShareFunctions
    {
        #region  Properties

        /// <summary>
        /// Cached native handle of the host main window; only InitMainWindowHandle writes it.
        /// </summary>
        public static IntPtr MainWindowHandle
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        } = IntPtr.Zero;

        #endregion

        #region  Methods

        /// <summary>
        /// The list must already be sorted by the same comparer. On a match it returns that index;
        /// with duplicates, it returns whichever one the halving reaches first. When the value is
        /// absent it returns the bitwise complement of the insertion point. For {1, 3, 5} and 4,
        /// i=1 moves lo to 2, then i=2 moves hi to 1, and ~2 = -3 is returned. An empty list
        /// returns ~0 = -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int BinarySearchIndexOf<T>(this IList<T> list, T value, IComparer<T> comparer = null)
        {
            if (list == null)
            {
                throw new ArgumentNullException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7376));
            }

            comparer = comparer ?? Comparer<T>.Default;

            var lo = 0;
            var hi = (list.Count - 1);
            while (lo <= hi)
            {
                // The midpoint is lo plus half the gap, so lo + hi is never formed and cannot
                // overflow int.
                var i = lo + (hi - lo) / 2;
                var order = comparer.Compare(value, list[i]);

                if (order == 0)
                {
                    return i;
                }

                if (order < 0)
                {
                    hi = i - 1;
                }
                else
                {
                    lo = i + 1;
                }
            }

            // A negative result means no match; the caller recovers the insertion index with
            // ~result.
            return ~lo;
        }

        /// <summary>
        ///     Initialize Dialogs Behavior in Revit
        /// </summary>
        /// <param name="dialog">Dialog Window</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitDialogBehavior(Window dialog)
        {
            InitMainWindowHandle();
            dialog.ShowInTaskbar = false;
            WindowInteropHelper helper = new WindowInteropHelper(dialog);
            // Sets the Win32 owner from a raw handle, which keeps the dialog above the host
            // window.
            helper.Owner = MainWindowHandle;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetWindowOwner(Window dialogWindow)
        {
            dialogWindow.Owner = ActiveWindowManager.GetActiveWindow();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitMainWindowHandle()
        {
            MainWindowHandle = WindowHandleSearch.MainWindowHandle.Handle;
        }

        #endregion
    }
}
