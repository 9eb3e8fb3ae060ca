/*
 * A WPF window base used as an add-on to a custom file dialog. It keeps the HwndSource and parent
 * dialog given to it, and when both Height and Width are positive it arranges itself at exactly
 * that size instead of the offered bounds.
 */
using System.Windows;
using System.Windows.Interop;
using Sollanix.QUAMEVIK.ToolKit.Dialogs;

namespace CustomFileDialog
{
    public class WindowAddOnBase : Window, IWindowExt
    {
        private HwndSource _source;
        private IFileDlgExt _parentDlg;
        public HwndSource Source
        {
            set
            {
                _source = value;
            }
        }

        public IFileDlgExt ParentDlg
      {
          get { return _parentDlg; }
          set { _parentDlg = value; }
        }

      protected override Size ArrangeOverride(Size arrangeBounds)
      {
          if (this.Height > 0 && this.Width > 0)
          {
              arrangeBounds.Height = this.Height;
              arrangeBounds.Width = this.Width;
          }
          return base.ArrangeOverride(arrangeBounds);
      }
    }
}
