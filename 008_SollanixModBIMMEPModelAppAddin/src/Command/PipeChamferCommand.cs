/*
 * Opens the batch chamfer settings dialog modally for the running application. It returns
 * Succeeded when the dialog closes normally and Failed if constructing or showing it throws. There
 * is no plan-view redirect and no transaction here; the dialog gets the UIApplication and works
 * from it.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 批量倒角
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PipeChamferCommand : BaseCommand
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
            UIApplication uiapp = commandData.Application;

            try
            {
                // ShowDialog blocks until the form closes, so the command stays active for as long
                // as the user works in the dialog.
                PipeChamferSetting form = new PipeChamferSetting(uiapp);
                form.ShowDialog();
                return Result.Succeeded;
            }
            catch (Exception exception)
            {
                return Result.Failed;
            }
        }
    }
}
