// Stand-in for Autodesk AdWindows: Autodesk.Internal.Windows.RibbonItemExecutedEventArgs, naming the
// ribbon item that was executed.
using System;
using Autodesk.Windows;

namespace Autodesk.Internal.Windows
{
    public class RibbonItemExecutedEventArgs : EventArgs
    {
        public RibbonItemExecutedEventArgs(RibbonItem item)
        {
            Item = item;
        }

        public RibbonItem Item { get; }
    }
}
