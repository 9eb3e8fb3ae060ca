/*
 * Builds the SpraySystemHighSettingForm window from its markup and adds no logic.
 */
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    public partial class SpraySystemHighSettingForm
    {
        public SpraySystemHighSettingForm()
        {
            InitializeComponent();
        }
    }
}
