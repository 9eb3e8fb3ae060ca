/*
 * Starts the member login flow for the product type this add-in uses, passing the application
 * version read through a configuration manager built for the current application name. It returns
 * Succeeded once the controller call comes back.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 软件登录命令
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class MemberLoginCommand : BaseCommand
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
            // A ConfigManager instance is created on each run only to reach VersionInfo; AppName
            // itself is read statically.
            ConfigManager configManager = new ConfigManager(ConfigManager.AppName);
            LoginController.Instance.MemberLogin(ProductType.MEPReconstructToolkit, configManager.VersionInfo.AppVersion);
            return Result.Succeeded;
        }
    }
}
