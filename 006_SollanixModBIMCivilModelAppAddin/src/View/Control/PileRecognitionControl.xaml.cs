/*
 * Code-behind for a WPF user control with no logic; the constructor only builds its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// PileRecognition.xaml 的交互逻辑
    /// </summary>
    public partial class PileRecognitionControl : UserControl
    {
        public PileRecognitionControl()
        {
            
            InitializeComponent();
        }
    }
}
