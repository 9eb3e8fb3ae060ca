/*
 * Code-behind for a DevExpress grid user control whose one handler re-reads the grid's data
 * whenever a binding pushes a new value into it.
 */
using System.Windows.Controls;

namespace Sollanix.BIM.Decoration.Modeling.Control
{
    using System.Windows.Data;

    /// <summary>
    /// TechnologyDepotGridControl.xaml 的交互逻辑
    /// </summary>
    public partial class TechnologyDepotGridControl : UserControl
    {
        public TechnologyDepotGridControl()
        {
            this.InitializeComponent();
        }
        
        private void GcDepotData_OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Only a GridControl sender is refreshed; a null or any other sender is ignored.
            if (sender != null && sender is DevExpress.Xpf.Grid.GridControl)
            {
                var gcObj = (sender as DevExpress.Xpf.Grid.GridControl);
                (gcObj as DevExpress.Xpf.Grid.DataControlBase).RefreshData();
            }
        }

        
    }
}
