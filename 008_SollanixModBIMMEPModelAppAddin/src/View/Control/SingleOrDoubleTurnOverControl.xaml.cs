/*
 * Builds a turn-over user control and keeps the window passed to its constructor.
 */
using System.Windows.Controls;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    public partial class SingleOrDoubleTurnOverControl : UserControl
    {
        /// <summary>
        /// Stored as given, and a null window is not rejected.
        /// </summary>
        public System.Windows.Window ownerForm;

        public SingleOrDoubleTurnOverControl(System.Windows.Window form)
        {
            InitializeComponent();

            ownerForm = form;
        }
    }
}
