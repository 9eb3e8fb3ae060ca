/*
 * Builds the spray system settings window and binds it to a view model created from the given
 * Revit document and UI application.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    public partial class SpraySystemSettingForm
    {
        public SpraySystemSettingForm(Document doc, UIApplication uiApplication)
        {
            InitializeComponent();

            DataContext = new SpraySystemSettingViewModel(doc, uiApplication);
        }
    }
}
