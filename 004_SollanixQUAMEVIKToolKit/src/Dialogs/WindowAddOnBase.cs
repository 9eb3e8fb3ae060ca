using System.Windows;
using System.Windows.Interop;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{
    /// <summary>
    /// Base of a WPF window that extends a file dialog; it keeps the dialog's handle source and
    /// the dialog that owns it.
    /// </summary>
    public class WindowAddOnBase : Window, IWindowExt
    {
        private HwndSource _source;

        public IFileDlgExt ParentDlg { get; set; }

        public HwndSource Source
        {
            set { _source = value; }
        }
    }
}
