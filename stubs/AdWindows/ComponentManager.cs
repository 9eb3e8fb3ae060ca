// Stand-in for Autodesk AdWindows: Autodesk.Windows.ComponentManager, the host's ribbon, main window and
// the event of a ribbon item being executed. Outside Revit there is no main window (IntPtr.Zero).
using System;
using Autodesk.Internal.Windows;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();

        public static IntPtr ApplicationWindow => IntPtr.Zero;

        public static event EventHandler<RibbonItemExecutedEventArgs> ItemExecuted;
    }
}
