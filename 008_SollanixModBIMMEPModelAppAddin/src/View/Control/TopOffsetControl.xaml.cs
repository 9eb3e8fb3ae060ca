/*
 * Validates a top-offset entry in a DevExpress editor. The Validate handler passes the text to
 * ValidateData, which records a message in the error field. The handler then returns that message
 * as the error content, so each validation overwrites the one before.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    public partial class TopOffsetControl
    {
        #region ' Fields

        private string error;

        #endregion

        public TopOffsetControl()
        {
            InitializeComponent();
        }

        #region ' Methods


        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            e.IsValid = ValidateData((string)e.Value);
            e.ErrorContent = error;
        }

        private bool ValidateData(string value)
        {
            // Empty input is accepted and clears the message, so a blank field is not an error.
            if (string.IsNullOrEmpty(value))
            {
                error = string.Empty;
                return true;
            }
            try
            {
                var data = double.Parse(value);
                if (MathCalcFunc.CompareValue(data, -1000, 1e-4) == -1 || MathCalcFunc.CompareValue(data, 10000, 1e-4) == 1)
                {
                    error = "输入值 所在范围 -1000或10000 之内";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            catch
            {
                // Text that double.Parse rejects gets the same range message as an out-of-range
                // number.
                error = "输入值 所在范围 -1000或10000 之内";
                return false;
            }
        }

        #endregion
    }
}
