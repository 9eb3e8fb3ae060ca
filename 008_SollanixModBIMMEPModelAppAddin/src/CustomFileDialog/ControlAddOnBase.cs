/*
 * WPF user control base implementing IWindowExt by holding a window source and a reference to its
 * parent file dialog.
 */
using System.Windows.Interop;
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Dialogs;

namespace CustomFileDialog
{
    public class ControlAddOnBase : UserControl, IWindowExt
    {
		private HwndSource _source;

		public HwndSource Source
		{
		  // Write-only: callers can assign the source but never read it back.
		  set { _source = value; }
		}

		private IFileDlgExt _parentDlg;

        public IFileDlgExt ParentDlg
        {
            get { return _parentDlg; }
            set { _parentDlg = value; }
        }
    }
}
