/*
 * Lets the user choose decoration options, pick rooms, and then set up decoration for those rooms.
 * It first redirects to a plan view, shows the room selection dialog, and only on OK asks for a
 * room pick limited by RoomFilter; the picked references and the DecorateSelectedRooms flag from
 * the first dialog feed the settings view model.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RoomDecorationSettingCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDocument = commandData.Application.ActiveUIDocument;
            Document document = uiDocument.Document;
            try
            {
                // A false redirect result ends the command as succeeded without showing any
                // dialog.
                if (ViewRedirectHelper.RedirectToViewPlane(uiDocument) == false)
                {
                    return Result.Succeeded;
                }
                RoomSelectionViewModel viewModel = new RoomSelectionViewModel();
                RoomSelectionForm form = new RoomSelectionForm() {DataContext = viewModel};
                bool? dialogResult = form.ShowDialog();
                // A dialog closed with false or null skips the room pick.
                if (dialogResult != null && dialogResult == true)
                {
                    // PickObjects throws OperationCanceledException when the user presses Esc,
                    // which the catch below turns into Failed.
                    IList<Reference> roomReferences = uiDocument.Selection.PickObjects(ObjectType.Element, SelFilter.GetElementFilter(new RoomFilter()), Constant.PickRoomTip);
                    if (roomReferences.Count > 0)
                    {
                        RoomDecorationSettingForm settingForm = new RoomDecorationSettingForm()
                        {
                            DataContext = new RoomDecorationSettingViewModel(document, roomReferences, viewModel.DecorateSelectedRooms)
                        };
                        settingForm.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
                return Result.Failed;
            }

            return Result.Succeeded;
        }
    }
}
