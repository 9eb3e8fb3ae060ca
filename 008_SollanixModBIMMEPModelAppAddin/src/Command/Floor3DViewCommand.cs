/*
 * Hands the active UI document to the toolkit helper that builds the floor 3D view and maps the
 * outcome to a Revit result. A normal return is Succeeded and any exception is Failed. Unlike the
 * arrangement commands, it does no plan-view redirect first.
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
    /// 楼板3D视图
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Floor3DViewCommand : BaseCommand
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
                // No transaction is opened here, so under the manual mode set on the class, any
                // model change the helper makes relies on transactions the helper starts itself.
                View3DHelper.CreateFloor3DView(commandData.Application.ActiveUIDocument);

                return Result.Succeeded;
            }
            catch (Exception exception)
            {
                return Result.Failed;
            }
        }
    }
}
