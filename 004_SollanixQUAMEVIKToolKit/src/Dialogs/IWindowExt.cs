/*
 * Declares what an add-on WPF window needs in order to attach to a file dialog: the dialog it
 * extends and its HwndSource, both set-only. It also gives the MINMAXINFO layout used for window
 * size limits.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Sollanix.QUAMEVIK.ToolKit.Revit.Model;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{
    public interface IWindowExt
    {
        IFileDlgExt ParentDlg { set; }
        HwndSource Source { set; }
    }

    /// <summary>
    /// Sequential layout keeps the five POINT fields in the Win32 order of WM_GETMINMAXINFO;
    /// reordering them would break the marshalled struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }
}
