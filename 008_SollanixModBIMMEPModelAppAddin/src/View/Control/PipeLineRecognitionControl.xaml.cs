/*
 * Builds the pipeline recognition user control from its markup and adds no behavior of its own.
 */
using DevExpress.Xpf.Grid;
using System.Windows.Controls;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    public partial class PipeLineRecognitionControl : UserControl
    {
        public PipeLineRecognitionControl()
        {
            InitializeComponent();
        }
    }
}
