/*
 * Gathers the fixed values used by the file dialog extension: where an add-on window sits beside
 * the dialog, the common-dialog message numbers, the Z-order handles and the shell folder view
 * modes. Every CDM_ message is built from CDM_FIRST, so changing that base shifts all of them.
 */
using System.Collections.Generic;
using Sollanix.QUAMEVIK.ToolKit.Revit.Model;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{
    public enum AddonWindowLocation
    {
        BottomRight,
        Right,
        Bottom
    }

    internal enum DialogChangeProperties
    {
        /// <summary>
        /// CDM_FIRST is WM_USER (0x0400) plus 100, giving 0x0464; each later message adds its
        /// offset, so CDM_SETDEFEXT is 0x0464 + 6 = 0x046A.
        /// </summary>
        CDM_FIRST = 0x0400 + 100,                       // ie 0x0464
        CDM_GETSPEC = CDM_FIRST + 0x0000,                   // ie 0x0464
        CDM_GETFILEPATH = CDM_FIRST + 0x0001,
        CDM_GETFOLDERPATH = CDM_FIRST + 0x0002,
        CDM_GETFOLDERIDLIST = CDM_FIRST + 0x0003,
        CDM_SETCONTROLTEXT = CDM_FIRST + 0x0004,
        CDM_HIDECONTROL = CDM_FIRST + 0x0005,
        CDM_SETDEFEXT = CDM_FIRST + 0x0006               // ie 0x046A
    }

    internal enum ZOrderPos
    {
        /// <summary>
        /// These values match the HWND_ insert-after handles of SetWindowPos; the two topmost
        /// settings are the negative ones, -1 and -2.
        /// </summary>
        HWND_TOP = 0,
        HWND_BOTTOM = 1,
        HWND_TOPMOST = -1,
        HWND_NOTOPMOST = -2
    }

    /// <summary>
    /// Values of the Windows shell and common dialog API.
    /// </summary>
    public static class NativeMethods
    {
        public enum FolderViewMode
        {
            /// <summary>
            /// The modes run one apart from 0x7028 to 0x702F, so each value depends on its place in
            /// this list.
            /// </summary>
            Default = 0x7028,
            Icon = 0x7029,
            SmallIcon = 0x702A,
            List = 0x702B,
            Details = 0x702C,
            Thumbnails = 0x702D,
            Tiles = 0x702E,
            Thumbstrip = 0x702F,
        }
    }
}
