using System.Windows;
using System.Windows.Controls;
using Sollanix.ModBIM.CivilModel.AppAddin.Model;
using DevExpress.Xpf.Grid;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// IndependentFoundationControl.xaml 的交互逻辑
    /// </summary>
    public partial class IndependentFoundationControl : UserControl
    {
        public IndependentFoundationControl()
        {
            
            // Only loads the XAML; the radio buttons and grid columns have no code-behind here.
            InitializeComponent();
        }
    }
}
