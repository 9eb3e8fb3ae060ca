/*
 * Code-behind for a WPF user control with no logic of its own; the constructor only builds the
 * layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Image = System.Windows.Controls.Image;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// LintelAutoCreaterRuleControl.xaml 的交互逻辑
    /// </summary>
    public partial class LintelAutoCreaterRuleControl : UserControl
    {
        public LintelAutoCreaterRuleControl()
        {
            
            InitializeComponent();
        }
    }
}
