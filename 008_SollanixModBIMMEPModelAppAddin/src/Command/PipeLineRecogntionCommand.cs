/*
 * Starts pipeline recognition by constructing a listener at its form-showing step, but only when
 * the active view can be redirected to a plan view. A false redirect ends quietly with Succeeded.
 * An exception from either the redirect or the listener constructor gives Failed.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewRedirect;
using Sollanix.ModBIM.MEPModel.AppAddin.Listener;
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 管线识别
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PipeLineRecogntionCommand : BaseCommand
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
            UIDocument uidoc = uiapp.ActiveUIDocument;
            
            try
            {
                if (ViewRedirectHelper.RedirectToViewPlane(uidoc))
                {
                    // Only the constructor runs here, with StepEnum.ShowForm as the starting step.
                    // Any form or later work comes from the listener itself, and DoExecute returns
                    // as soon as it is built.
                    PipeLineListener listener = new PipeLineListener(uiapp, StepEnum.ShowForm);
                }

                return Result.Succeeded;
            }
            catch (Exception exception)
            {
                return Result.Failed;
            }
        }
    }
}
