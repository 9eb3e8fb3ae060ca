/*
 * Code-behind for a user control whose DevExpress editors call back into it for validation.
 * BaseEdit_OnValidate checks that a numeric entry lies within -1000 to 10000, and
 * SizeEdit_OnValidate checks a size text written as digits or as digits joined by '*' or '/'. Each
 * handler runs its check, then copies the message from the matching field into the editor's
 * ErrorContent.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    public partial class BeamTopOffsetControl : UserControl
    {
        /// <summary>
        /// Holds the message from the last ValidateData call and is read right after it by
        /// BaseEdit_OnValidate.
        /// </summary>
        private string error;

        /// <summary>
        /// Holds the message from the last failed ValidateSize call; a successful call does not
        /// change it.
        /// </summary>
        private string sizeerror;
        public BeamTopOffsetControl()
        {
            InitializeComponent();
        }
        private void BaseEdit_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            e.IsValid = ValidateData((string)e.Value);
            e.ErrorContent = error;
        }

        private bool ValidateData(string value)
        {
            // Empty text counts as valid and clears the message.
            if (string.IsNullOrEmpty(value))
            {
                error = string.Empty;
                return true;
            }
            try
            {
                // Non-numeric text such as "abc" makes Parse throw, and the catch below rejects
                // it.
                var v = double.Parse(value);
                // MathCalcFunc.CompareValue is called with a tolerance of 0.0001: "2.5" passes,
                // while "-1000.5" or "10001" is rejected.
                if (MathCalcFunc.CompareValue(v, -1000, 0.0001) == -1 || MathCalcFunc.CompareValue(v, 10000, 0.0001) == 1)
                {
                    error = "角度范围（-1000-10000）值域内有效的整数或小数";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            catch
            {
                error = "角度范围（-1000-10000）值域内有效的整数或小数";
                return false;
            }
        }


        private void SizeEdit_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            e.IsValid = ValidateSize((string)e.Value);
            e.ErrorContent = sizeerror;
        }
        public bool ValidateSize(string sizeValue)
        {
            // Empty text counts as valid.
            if (string.IsNullOrEmpty(sizeValue))
            {
                return true;
            }
            // The whole text must be digits, or digits and a '*' or '/' plus digits.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^(?:\d+|\d+[*/]\d+)$");
            // "200*400", "200/400" and "300" match; "200x400" and "1.5*2" do not.
            if (reg.IsMatch(sizeValue))
            {
                return true;
            }
            else
            {
                sizeerror = "尺寸规格格式：数值/数值或数值*数值";
                return false;
            }
        }
    }
}
