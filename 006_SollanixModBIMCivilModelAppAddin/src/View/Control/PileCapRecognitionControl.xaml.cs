using System.Windows;
using System.Windows.Controls;
using Sollanix.ModBIM.CivilModel.AppAddin.Model;
using DevExpress.Xpf.Grid;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// PileCapRecognition.xaml 的交互逻辑
    /// </summary>
    public partial class PileCapRecognitionControl : UserControl
    {
        public PileCapRecognitionControl()
        {
            
            // Only loads the XAML; the radio buttons and level grid are handled outside this
            // class.
            InitializeComponent();
        }
    }
}
