/*
 * Runs the plastering setup in three steps on a plan view: a modal room selection dialog, a pick
 * of rooms in the model, and a modal plastering settings form. The RoomSelectionViewModel from the
 * first dialog stays alive so that its DecorateSelectedRooms value reaches
 * PlasteringSettingViewModel. That view model also receives the document and the picked
 * references.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PlasteringSettingCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            try
            {
                if (ViewRedirectHelper.RedirectToViewPlane(uiDoc))
                {
                    RoomSelectionViewModel viewModel = new();
                    Window roomSelectDialog = new RoomSelectionForm
                    {
                        DataContext = viewModel
                    };

                    bool? dialogResult = roomSelectDialog.ShowDialog();
                    // Only an OK result (true) goes on. False or null from closing the dialog ends
                    // the command as Succeeded.
                    if (dialogResult is true)
                    {
                        // Picks are limited by RoomFilter. Cancelling the pick makes Revit throw,
                        // and the outer catch turns that into Failed.
                        IList<Reference> pickedRef = uiDoc.Selection.PickObjects(ObjectType.Element, SelFilter.GetElementFilter(new RoomFilter()), "请选择房间");

                        // An empty pick skips the settings form.
                        if (pickedRef.Count > 0)
                        {
                            Window mainView = new PlasteringSettingForm
                            {
                                DataContext = new PlasteringSettingViewModel(doc, pickedRef, viewModel.DecorateSelectedRooms)
                            };
                            mainView.ShowDialog();
                        }
                    }
                }
                return Result.Succeeded;
            }
            catch (System.Exception)
            {
                return Result.Failed;
            }
        }
    }
}
