/*
 * Opens the help page for this add-in through the shared LoginController, passing a help topic
 * name and a relative HTML page.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 帮助
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class HelpCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Always returns Succeeded, because the outcome of the call is not checked.
            LoginController.Instance.ShowHelp("3T103_-_施工CAD图智能识别套图", "./SGCAD.html");
            return Result.Succeeded;
        }
    }
}
