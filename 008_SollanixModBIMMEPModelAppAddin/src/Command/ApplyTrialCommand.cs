/*
 * Starts a trial application for the add-in. It builds a ConfigManager on Strings.FullPath, reads
 * the application version from it, and hands that version together with BussinessId.ProductType to
 * the shared LoginController instance.
 */
using Sollanix.QUAMEVIK.Common;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.Command;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.CommonTools;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// ApplyTrialCommand
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ApplyTrialCommand : BaseCommand
    {
        /// <summary>
        ///  Override excute method
        /// </summary>
        /// <param name="commandData">ExternalCommandData</param>
        /// <param name="message">msg</param>
        /// <param name="elements">selected elements</param>
        /// <returns>Result</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // 授权处理
            ConfigManager mFileManager = new ConfigManager(Strings.FullPath);
            // There is no try block here, so an exception from ConfigManager or ApplyTrial reaches
            // BaseCommand.Execute, which turns it into Failed.
            LoginController.Instance.ApplyTrial(BussinessId.ProductType, mFileManager.VersionInfo.AppVersion);

            // No result from ApplyTrial is read, so reaching this line always reports Succeeded.
            return Result.Succeeded;
        }
    }
}
