/*
 * Builds the bridge-frame recognition user control from its markup and adds no logic of its own.
 */
using System.Windows.Controls;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    public partial class BridgeFrameRecogntionControl : UserControl
    {
        public BridgeFrameRecogntionControl()
        {
            InitializeComponent();
        }
    }
}
