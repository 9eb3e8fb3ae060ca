/*
 * Shows the room find window modelessly with Show, so the command returns succeeded at once while
 * the window stays open; its view model gets the active UIDocument, and no transaction is opened
 * here.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RoomFindCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDocument = commandData.Application.ActiveUIDocument;
            RoomFindForm form = new RoomFindForm()
            {
                DataContext = new RoomFindViewModel(uiDocument)
            };
            form.Show();
            return Result.Succeeded;
        }
    }
}
