/*
 * Builds the spray symbol settings window from its markup, with no added logic.
 */
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    public partial class SpraySymbolSettingForm
    {
        public SpraySymbolSettingForm()
        {
            InitializeComponent();
        }
    }
}
