/*
 * Dialog window code-behind, deriving from the plain WPF Window, that loads its XAML, applies the
 * shared dialog setup and refreshes a DevExpress grid when a binding updates it.
 */
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;
using System.Windows.Data;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// DecorationProcessForm.xaml 的交互逻辑
    /// </summary>
    public partial class DecorationProcessForm : Window
    {
        public DecorationProcessForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }

        /// <summary>
        /// Raised by a binding's TargetUpdated event; senders that are not a GridControl are
        /// skipped.
        /// </summary>
        private void GridControll_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (sender != null && sender is GridControl)
            {
                (sender as GridControl).RefreshData();
            }
        }
    }
}
