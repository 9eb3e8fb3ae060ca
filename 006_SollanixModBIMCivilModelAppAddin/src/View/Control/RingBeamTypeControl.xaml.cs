/*
 * Code-behind for a WPF control whose editor validation passes the typed text to
 * ValidationHelper.IsWideValid. The helper's result and message decide whether the entry is
 * accepted.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// RingBeamTypeControl.xaml 的交互逻辑
    /// </summary>
    public partial class RingBeamTypeControl : UserControl
    {
        public RingBeamTypeControl()
        {
            
            InitializeComponent();
        }

        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            // The message comes from a local out variable, so no error state is kept on the
            // control between validations.
            e.IsValid = ValidationHelper.IsWideValid((string)e.Value, out string error);
            e.ErrorContent = error;
        }
    }
}
