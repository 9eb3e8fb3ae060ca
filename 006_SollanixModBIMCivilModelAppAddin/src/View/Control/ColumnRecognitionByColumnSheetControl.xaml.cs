/*
 * Code-behind for a user control that only builds its XAML-defined content. No event handlers or
 * other logic are defined here.
 */
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// Interaction logic for ColumnRecognitionByColumnSheetControl.xaml
    /// </summary>
    public partial class ColumnRecognitionByColumnSheetControl : UserControl
    {
        public ColumnRecognitionByColumnSheetControl()
        {
            InitializeComponent();
        }
    }
}
