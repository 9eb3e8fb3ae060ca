/*
 * Opens the member login with the BIMFinishing product type and the application version read from
 * the JSON file at the relative path Config\AdConfig.json, then reports Succeeded. No exception is
 * caught here.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class MemberLoginCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var config = new ConfigManager(@"Config\AdConfig.json");
            LoginController.Instance.MemberLogin(ProductType.BIMFinishing, config.VersionInfo.AppVersion);
            return Result.Succeeded;
        }
    }
}
