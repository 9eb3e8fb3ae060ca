/*
 * Opens the member information window through the shared LoginController instance. It returns
 * Succeeded once that call returns and never opens a transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AboutMemberCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            LoginController.Instance.ShowAboutMember();
            return Result.Succeeded;
        }
    }
}
