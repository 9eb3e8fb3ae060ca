/*
 * A WPF UserControl base implementing IWindowExt that holds two references: a parent dialog of
 * type IFileDlgExt, readable and writable through ParentDlg, and an HwndSource that can only be
 * assigned, through Source.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Sollanix.QUAMEVIK.ToolKit.Dialogs
{ 
 public class ControlAddOnBase: System.Windows.Controls.UserControl, IWindowExt
 { 
  private IFileDlgExt _parentDlg;
  private System.Windows.Interop.HwndSource _source;
  /// <summary>
  /// The setter compares with the current value first, so assigning the same reference leaves the
  /// field untouched.
  /// </summary>
  public IFileDlgExt ParentDlg{ [MethodImpl(MethodImplOptions.NoInlining)] get{ return _parentDlg; } [MethodImpl(MethodImplOptions.NoInlining)] set{ if (ParentDlg != value)
    { 
     _parentDlg = value;
    } } }
  public HwndSource Source{ [MethodImpl(MethodImplOptions.NoInlining)] set{ _source = value; } }
  [MethodImpl(MethodImplOptions.NoInlining)] public ControlAddOnBase()
  { 
  }
 }
}
