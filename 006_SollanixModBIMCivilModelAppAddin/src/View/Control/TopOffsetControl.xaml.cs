/*
 * Validates a top offset typed into a DevExpress editor; empty input passes, numbers are checked
 * against -1000 and 10000, and error text is supplied otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View.Control
{
    public partial class TopOffsetControl
    {
        /// <summary>
        /// Set by ValidateData and read immediately afterwards by the handler, so validation must
        /// run before ErrorContent is assigned.
        /// </summary>
        string error;
        public TopOffsetControl()
        {
            InitializeComponent();

        }

        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            e.IsValid = ValidateData((string)e.Value);
            e.ErrorContent = error;
        }

        private bool ValidateData(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                error = string.Empty;
                return true;
            }
            try
            {
                // double.Parse uses the current culture; text it cannot read goes to the catch and
                // gets the same range message.
                double temp = double.Parse(value);
                if (MathCalcFunc.CompareValue(temp, -1000, 0.0001) == -1 ||
                     MathCalcFunc.CompareValue(temp,10000, 0.0001) == 1)
                {
                    error = "输入的数值范围(-1000, 10000)";
                    return false;
                }

                error = string.Empty;
                return true;
            }
            catch
            {
                error = "输入的数值范围(-1000, 10000)";
                return false;
            }
        }

    }
}
