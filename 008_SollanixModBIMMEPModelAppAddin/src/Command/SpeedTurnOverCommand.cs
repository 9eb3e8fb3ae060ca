/*
 * Opens the direction-change settings dialog modally for the running application. A normal close
 * returns Succeeded, and an exception while constructing or showing it returns Failed. No
 * plan-view redirect or transaction is done here; the dialog takes the UIApplication and works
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
    /// 改变方向
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SpeedTurnOverCommand : BaseCommand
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
                // ShowDialog blocks until the window is closed, so the command keeps running for
                // as long as the user stays in the dialog.
                SpeedTurnOverSetting form = new SpeedTurnOverSetting(uiapp);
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
