/*
 * Code-behind for a user control that builds its XAML content and validates one editor's value
 * through ValidationHelper.IsWideValid.
 */
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// Interaction logic for LintelAutoCreaterDataControl.xaml
    /// </summary>
    public partial class LintelAutoCreaterDataControl : UserControl
    {
        public LintelAutoCreaterDataControl()
        {
            InitializeComponent();
        }

        private void BaseEdit_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string error;
            // IsWideValid returns the verdict and supplies the message through its out parameter,
            // and that message is shown as the editor's error content.
            e.IsValid = ValidationHelper.IsWideValid((string)e.Value, out error);
            e.ErrorContent = error;
        }
    }
}
