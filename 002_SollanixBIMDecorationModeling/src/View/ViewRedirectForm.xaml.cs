/*
 * Dialog window code-behind whose constructor loads its XAML-defined content and then passes the
 * window to the shared dialog behavior setup.
 */
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// ViewRedirectForm.xaml 的交互逻辑
    /// </summary>
    public partial class ViewRedirectForm : BaseWindow
    {
        public ViewRedirectForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior( this );
        }
    }
}
