/*
 * Opens the reserved hole settings form, but only in plan, 3D or section views. Other view types
 * get a message, and the command still returns Succeeded. The view model receives the
 * UIApplication, and the form is modal.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ReservedHoleCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            try
            {
                bool success = true;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                // When the two views differ, the graphical view is made active so that the type
                // check below applies to it.
                if (uidoc.ActiveView.Id != uidoc.ActiveGraphicalView.Id)
                {
                    uidoc.ActiveView = uidoc.ActiveGraphicalView;
                }

                if (!(uidoc.ActiveView is ViewPlan || uidoc.ActiveView is View3D || uidoc.ActiveView is ViewSection))
                {
                    DXMessageBox.Show("当前视图不支持预留孔放置，请在平立剖等视图中进行操作。", "注意", MessageBoxButton.OK);
                    success = false;
                }

                if (success)
                {
                    var viewModel = new ReservedHoleViewModel(uiapp);
                    var form = new ReservedHoleSettingForm()
                    {
                        DataContext = viewModel
                    };
                    form.ShowDialog();
                }

                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
