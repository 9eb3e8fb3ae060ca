/*
 * Code-behind for a WPF control bound to a PileCapRecognitionViewModel. The checked radio button's
 * string Tag is parsed into a PileCapForeType and stored as the view model's CapForeType.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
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
            
            // The radio buttons give the layer form through ForeType_Checked.
            InitializeComponent();
        }

        /// <summary>
        /// 选中的单选项以其Tag给出承台的层形式
        /// </summary>
        private void ForeType_Checked(object sender, RoutedEventArgs e)
        {
            // Nothing is set unless the DataContext is a PileCapRecognitionViewModel, the sender
            // is a RadioButton and its Tag is a string.
            if (DataContext is PileCapRecognitionViewModel viewModel && (sender as RadioButton)?.Tag is string foreType)
            {
                // Enum.Parse is case-sensitive and throws on a Tag that is not a PileCapForeType
                // member name or number.
                viewModel.CapForeType = (PileCapForeType)Enum.Parse(typeof(PileCapForeType), foreType);
            }
        }
    }
}
