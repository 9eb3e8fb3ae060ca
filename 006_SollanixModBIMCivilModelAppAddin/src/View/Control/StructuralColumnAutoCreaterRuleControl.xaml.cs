/*
 * Code-behind for a WPF user control with no logic; its constructor only builds the layout
 * declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// StructuralColumnAutoCreaterRuleControl.xaml 的交互逻辑
    /// </summary>
    public partial class StructuralColumnAutoCreaterRuleControl : UserControl
    {
        public StructuralColumnAutoCreaterRuleControl()
        {
           
            InitializeComponent();
        }
    }
}
