/*
 * Passes the active UI document to the toolkit helper that creates the part 3D view. It returns
 * Succeeded when the helper returns normally and Failed on any exception. No plan-view redirect
 * happens before it.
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
    /// 构件3D视图
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Part3DViewCommand : BaseCommand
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
            try
            {
                // The command opens no transaction of its own, so under manual transaction mode
                // any changes the helper makes depend on transactions it starts internally.
                View3DHelper.CreatePart3DView(commandData.Application.ActiveUIDocument);

                return Result.Succeeded;
            }
            catch (Exception exception)
            {
                return Result.Failed;
            }
        }
    }
}
