/*
 * Code-behind for a WPF control whose DevExpress editor validation is delegated entirely to
 * ValidationHelper.IsWideValid.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// StructuralColumnAutoCreaterDataControl.xaml 的交互逻辑
    /// </summary>
    public partial class StructuralColumnAutoCreaterDataControl : UserControl
    {
        public StructuralColumnAutoCreaterDataControl()
        {
            
            InitializeComponent();
        }
        private void BaseEdit_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // IsValid and ErrorContent both come from one IsWideValid call, with the message
            // returned through a local out variable rather than a field.
            e.IsValid = ValidationHelper.IsWideValid((string)e.Value, out string error);
            e.ErrorContent = error;
        }

    }
}
