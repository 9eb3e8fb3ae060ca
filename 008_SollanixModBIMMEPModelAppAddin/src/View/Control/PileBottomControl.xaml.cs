/*
 * Validates an editor's text: empty input passes, and anything else must parse as a number from
 * -1000 to 10000. The validate handler copies the verdict, and the message left in the error
 * field, onto the event.
 */
using DevExpress.Xpf.Editors;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System.Windows.Controls;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    public partial class PileBottomControl : UserControl
    {
        /// <summary>
        /// Shared between ValidateData and the handler, and rewritten on every validation path.
        /// </summary>
        private string error;

        public PileBottomControl()
        {
            InitializeComponent();
        }

        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            // The cast to string throws if the editor supplies a value of another type.
            e.IsValid = ValidateData((string)e.Value);

            e.ErrorContent = error;
        }

        private bool ValidateData(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Clearing the field here stops an earlier failure's message from showing for a
                // blank entry.
                error = string.Empty;
                return true;
            }

            try
            {
                double db = double.Parse(value);

                // CompareValue returning -1 or 1 is taken as below the minimum or above the
                // maximum, with a 0.0001 tolerance.
                if (MathCalcFunc.CompareValue(db, -1000, 0.0001) == -1 || MathCalcFunc.CompareValue(db, 10000, 0.0001) == 1)
                {
                    error = "管道偏移最小值为-1000mm,最大值为10000mm";
                    return false;
                }

                error = string.Empty;
                return true;
            }
            catch
            {
                // Text that double.Parse rejects gets the same range message.
                error = "管道偏移最小值为-1000mm,最大值为10000mm";
                return false;
            }
        }
    }
}
