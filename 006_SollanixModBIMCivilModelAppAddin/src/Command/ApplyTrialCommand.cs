/*
 * Requests a trial for the structure product, reading the application version from the SmartBIM
 * configuration. The document is never touched, and the command reports success once ApplyTrial
 * returns.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ApplyTrialCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ConfigManager config = new ConfigManager("SmartBIM");
            LoginController.Instance.ApplyTrial(ProductType.Structure, config.VersionInfo.AppVersion);
            return Result.Succeeded;
        }
    }
}
