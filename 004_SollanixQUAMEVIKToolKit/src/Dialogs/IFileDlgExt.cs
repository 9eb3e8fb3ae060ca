/*
 * Defines the contract of an extended open/save dialog that is also a window with a handle.
 * Listeners subscribe to file name, filter and folder changes, and the host sets the starting
 * view, the OK button's state and caption, and where the add-on window is inserted.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Interop;
using Sollanix.QUAMEVIK.ToolKit.Revit.Model;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{
    public delegate void FilterChangedEventHandler(IFileDlgExt sender, int index);

    public delegate void PathChangedEventHandler(IFileDlgExt sender, string filePath);

    /// <summary>
    /// Inherits the IWin32Window from System.Windows.Interop, so every implementer also exposes the
    /// dialog's window handle.
    /// </summary>
    public interface IFileDlgExt : IWin32Window
    {
        /// <summary>
        /// Uses the same delegate type as EventFolderNameChanged, so one handler method can serve
        /// both events; the string carries the new path.
        /// </summary>
        event PathChangedEventHandler EventFileNameChanged;

        event FilterChangedEventHandler EventFilterChanged;

        event PathChangedEventHandler EventFolderNameChanged;

        /// <summary>
        /// 指示文件打开/保存对话框的初始 View。
        /// </summary>
        NativeMethods.FolderViewMode FileDlgDefaultViewMode { get; set; }

        /// <summary>
        /// 指示“确定”按钮是否有效
        /// </summary>
        bool FileDlgEnableOkBtn { get; set; }

        /// <summary>
        ///  设置“确定”按钮标题
        /// </summary>
        string FileDlgOkCaption { get; set; }

        /// <summary>
        /// 设置插入位置
        /// </summary>
        AddonWindowLocation FileDlgStartLocation { get; set; }

        /// <summary>
        /// 固定发送到对话框扩展窗口的窗口大小
        /// </summary>
        bool FixedSize { set; }
    }
}
