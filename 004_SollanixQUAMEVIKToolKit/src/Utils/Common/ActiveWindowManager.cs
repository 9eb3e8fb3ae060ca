/*
 * Keeps one process-wide reference to the window last passed in, which BaseWindow sets on
 * activation; it is null until then.
 */
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public static class ActiveWindowManager
    {
        private static Window activeWindow = null;

        public static Window GetActiveWindow()
        {
            return activeWindow;
        }

        public static void SetActiveWindow(Window currentWindow)
        {
            activeWindow = currentWindow;
        }
    }
}
