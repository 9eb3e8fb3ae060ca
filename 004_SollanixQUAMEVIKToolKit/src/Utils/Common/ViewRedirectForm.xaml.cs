/*
 * Code-behind for a XAML dialog that, once its components are built, hides itself from the taskbar
 * and takes the host main window as its native owner.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    ///     ViewRedirectForm.xaml
    /// </summary>
    public partial class ViewRedirectForm
    {
        #region  Constructors and Destructors

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ViewRedirectForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }

        #endregion
    }
}
