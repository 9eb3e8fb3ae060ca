/*
 * A window that records itself in ActiveWindowManager each time it is activated and removes itself
 * from WPFWindowsManager once closed.
 */
using System;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public class BaseWindow : Window
    {
        public BaseWindow()
        {
            Activated += BaseWindowActivated;
            Closed += WindowClosed;
        }

        private void BaseWindowActivated(object sender, EventArgs e)
        {
            ActiveWindowManager.SetActiveWindow(this);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            WPFWindowsManager.Remove(this);
        }
    }
}
