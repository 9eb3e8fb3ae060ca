/*
 * Validates the pile-into-cap value typed in a DevExpress editor. The Validate handler parses the
 * text, checks it against -1000 to 10000, and passes back the message that the check stores in the
 * error field.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// PileBottomControl.xaml 的交互逻辑
    /// </summary>
    public partial class PileBottomControl : UserControl
    {
        /// <summary>
        ///校验异常说明
        /// </summary>
        private string error;

        public PileBottomControl()
        {
            
            InitializeComponent();
        }
        //桩伸入承台文本框校验
        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            // ValidateData has to run before ErrorContent is assigned, because it is what sets
            // error for this value.
            e.IsValid = ValidateData((string)e.Value);
            e.ErrorContent = error;
        }

        private bool ValidateData(string value)
        {
            // Empty text counts as valid and clears any message left by an earlier failed entry.
            if (string.IsNullOrEmpty(value))
            {
                error = string.Empty;
                return true;
            }
            try
            {
                // double.Parse uses the current culture; text such as "abc" throws and lands in
                // the catch, which reports the same range message.
                var val = double.Parse(value);
                // Rejected only when CompareValue, given a 1e-4 tolerance, reports the value below
                // -1000 or above 10000; e.g. -1000.5 fails.
                if (MathCalcFunc.CompareValue(val, -1000, 1e-4) == -1 || MathCalcFunc.CompareValue(val, 10000, 1e-4) == 1)
                {
                    error = "桩伸入承台范围是-1000 ~ 10000";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            catch
            {
                error = "桩伸入承台范围是-1000 ~ 10000";
                return false;
            }
        }
    }
}
