using System.Runtime.InteropServices;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{
    /// <summary>
    /// Win32 POINT
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }
}
