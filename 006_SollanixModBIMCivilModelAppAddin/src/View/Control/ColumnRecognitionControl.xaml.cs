/*
 * Code-behind for a user control that only builds its XAML-defined content and holds no logic of
 * its own.
 */
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    public partial class ColumnRecognitionControl : UserControl
    {
        public ColumnRecognitionControl()
        {
            InitializeComponent();
        }
    }
}
