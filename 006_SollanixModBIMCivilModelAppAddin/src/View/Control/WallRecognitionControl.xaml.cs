using System.Windows;
using System.Windows.Controls;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    public partial class WallRecognitionControl 
    {
        /// <summary>
        /// This control holds no logic beyond loading its XAML and passing the wall-type choice on.
        /// </summary>
        public WallRecognitionControl()
        {
            InitializeComponent();
        }

        private void cbbWallTypes_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as WallRecognitionViewModel)?.SelectedIndexChanged(sender);
        }
    }
}
