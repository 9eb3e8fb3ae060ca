/*
 * Code-behind for a WPF user control whose constructor only builds the layout declared in XAML.
 */
using System.Windows.Controls;
using Sollanix.BIM.Decoration.Modeling.Model;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// RingBeamRuleControl.xaml 的交互逻辑
    /// </summary>
    public partial class RingBeamRuleControl : UserControl
    {
        public RingBeamRuleControl()
        {
            
            InitializeComponent();
        }
    }
}
