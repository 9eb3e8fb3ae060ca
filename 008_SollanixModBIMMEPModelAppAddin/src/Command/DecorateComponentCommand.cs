/*
 * Opens the shared component arrangement form for the active document, but only once the active
 * view has been redirected to a plan view. The redirect runs first, and any exception from it
 * makes the command return Failed. A false redirect result ends the command as Succeeded with no
 * form shown. An exception while building or showing the modal form also returns Failed.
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
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 装饰构件布置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class DecorateComponentCommand : BaseCommand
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
            // The null-conditional only guards commandData itself; a null value reaches the
            // redirect call as a null reference inside the try, so it still ends as Result.Failed.
            UIApplication uiapp = commandData?.Application;

            bool isRedirected = false;
            try
            {
                isRedirected = ViewRedirectHelper.RedirectToViewPlane(uiapp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (isRedirected)
            {
                try
                {
                    // The title string is what sets this command apart: MepComponentCommand and
                    // SiteComponentCommand build this same form with their own titles.
                    ComponentArrangementForm componentForm = new ComponentArrangementForm("管综-装饰系统-装饰构件", uiapp.ActiveUIDocument.Document, uiapp);
                    componentForm.ShowDialog();

                    return Result.Succeeded;
                }
                catch (Exception exception)
                {
                    return Result.Failed;
                }
            }
            else
            {
                return Result.Succeeded;
            }
        }
    }
}
