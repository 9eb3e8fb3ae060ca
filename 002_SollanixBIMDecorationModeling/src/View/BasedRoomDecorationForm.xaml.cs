/*
 * Dialog window code-behind that loads its XAML, applies the shared dialog setup, and refreshes a
 * DevExpress grid whenever a binding pushes new values into it.
 */
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;
using System.Windows.Data;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// BasedRoomDecorationForm.xaml 的交互逻辑
    /// </summary>
    public partial class BasedRoomDecorationForm : BaseWindow
    {
        public BasedRoomDecorationForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }

        /// <summary>
        /// Raised by a binding's TargetUpdated event; any sender other than a GridControl is
        /// ignored.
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
