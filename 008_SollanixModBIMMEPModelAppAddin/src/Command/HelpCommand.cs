/*
 * Shows the add-in's help file through the login controller singleton, keyed by the application
 * name from the configuration manager, and returns Succeeded once that call comes back.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 帮助命令
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class HelpCommand : BaseCommand
    {
        /// <summary>
        /// 命令执行入口
        /// </summary>
        /// <param name="commandData">commandData</param>
        /// <param name="message">data</param>
        /// <param name="elements">elements</param>
        /// <returns>result</returns>
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // No try block wraps this call, so an exception from ShowHelp leaves DoExecute
            // directly instead of being mapped to Result.Failed as in the other commands.
            LoginController.Instance.ShowHelp(ConfigManager.AppName, "mepmodelhelps.chm");

            return Result.Succeeded;
        }
    }
}
