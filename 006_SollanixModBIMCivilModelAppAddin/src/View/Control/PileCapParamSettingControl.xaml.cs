/*
 * Validates numeric text typed in the pile cap setting editors. Each of the two Validate handlers
 * calls its own range check, and every check accepts empty text or a number from -1000 to 10000.
 * Each check writes its message into the one shared error field, which the handler then copies
 * into ErrorContent. Because that field is shared, every check must set it on every path before
 * the handler reads it.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    /// <summary>
    /// PileCapParamSetting.xaml 的交互逻辑
    /// </summary>
    public partial class PileCapParamSettingControl : UserControl
    {
        /// <summary>
        ///校验异常说明
        /// </summary>
        private string error;
        public PileCapParamSettingControl()
        {
            
            InitializeComponent();
        }
        //桩间距文本框校验
        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            // Pile spacing check; ErrorContent is read only after ValidateData has set error for
            // this value.
            e.IsValid = ValidateData((string)e.Value);
            e.ErrorContent = error;
        }
        /// <summary>
        /// Bound to the first text box (row 0), which holds the top offset; BaseEdit_OnValidate is
        /// bound to rows 1 to 3.
        /// </summary>
        private void BaseEdit_OnValidate1(object sender, ValidationEventArgs e)
        {
            e.IsValid = ValidateTopOffset((string)e.Value);
            e.ErrorContent = error;
        }
        /// <summary>
        /// Empty text passes with no message, so the spacing may be left blank.
        /// </summary>
        private bool ValidateData(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                error = string.Empty;
                return true;
            }
            try
            {
                // Text that is not a number throws here and is caught below, so it gets the range
                // message, not an exception.
                var val = double.Parse(value);
                // Values outside -1000 to 10000 by more than the 1e-4 tolerance fail; e.g. 10000.5
                // is rejected.
                if (MathCalcFunc.CompareValue(val, -1000, 1e-4) == -1 || MathCalcFunc.CompareValue(val, 10000, 1e-4) == 1)
                {
                    error = "桩间距范围是-1000 ~ 10000";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            catch
            {
                error = "桩间距范围是-1000 ~ 10000";
                return false;
            }
        }
        /// <summary>
        /// Same empty-text rule, parsing and bounds as ValidateData; only the message differs,
        /// naming row spacing.
        /// </summary>
        private bool ValidateTopOffset(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                error = string.Empty;
                return true;
            }
            try
            {
                // Unparsable text falls to the catch and reports the row spacing range.
                var val = double.Parse(value);
                if (MathCalcFunc.CompareValue(val, -1000, 1e-4) == -1 || MathCalcFunc.CompareValue(val, 10000, 1e-4) == 1)
                {
                    error = "行间距范围是-1000 ~ 10000";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            catch
            {
                error = "行间距范围是-1000 ~ 10000";
                return false;
            }
        }
    }
}
