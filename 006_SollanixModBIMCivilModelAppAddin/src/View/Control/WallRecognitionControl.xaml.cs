using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    public partial class WallRecognitionControl 
    {
        /// <summary>
        /// This control holds no logic beyond loading its XAML.
        /// </summary>
        public WallRecognitionControl()
        {
            InitializeComponent();
        }
    }
}
