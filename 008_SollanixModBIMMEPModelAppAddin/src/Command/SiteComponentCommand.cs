/*
 * Opens the shared component arrangement form with the site title, provided the active view is
 * first redirected to a plan view. A thrown redirect ends as Failed. A false redirect skips the
 * form and returns Succeeded. Exceptions while creating or showing the form are also turned into
 * Failed.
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
    /// 场地综合-构件布置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SiteComponentCommand : BaseCommand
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
            // A null commandData makes uiapp null, so the redirect call throws inside the try and
            // the command returns Result.Failed.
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
                    // Only this title string distinguishes this command from the MEP and
                    // decoration commands, which open the same form.
                    ComponentArrangementForm componentForm = new ComponentArrangementForm("场地综合-构件布置", uiapp.ActiveUIDocument.Document, uiapp);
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
