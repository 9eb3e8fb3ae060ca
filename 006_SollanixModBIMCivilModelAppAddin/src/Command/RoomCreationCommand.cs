/*
 * Opens the room creation settings dialog inside one transaction, so any document change made
 * while the modal dialog is open is committed together when it closes, or rolled back if an
 * exception escapes.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RoomCreationCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document document = commandData.Application.ActiveUIDocument.Document;
            // Started before ShowDialog so that changes made from the dialog fall inside it; the
            // transaction takes its name from Constant.ProjectName.
            Transaction transaction = new Transaction(document, Constant.ProjectName);
            transaction.Start();
            try
            {
                RoomCreationSettingForm form = new RoomCreationSettingForm()
                {
                    DataContext = new RoomCreationSettingViewModel(document)
                };
                form.ShowDialog();
                transaction.Commit();
            }
            catch (Exception exception)
            {
                transaction.RollBack();
                return Result.Failed;
            }

            return Result.Succeeded;
        }
    }
}
