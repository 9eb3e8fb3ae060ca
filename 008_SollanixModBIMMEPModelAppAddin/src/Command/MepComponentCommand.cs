/*
 * Opens the shared component arrangement form with the MEP title, but only after the active view
 * is redirected to a plan view. Any exception thrown by the redirect gives Failed. A false
 * redirect means no form, yet the result is Succeeded. An exception while constructing or showing
 * the form gives Failed as well.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// MEP-构件布置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class MepComponentCommand : BaseCommand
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
            // With a null commandData, uiapp is null and the redirect call throws inside its try,
            // so the outcome is Result.Failed.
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
                    // The same form serves the decoration and site commands; only this title
                    // string differs.
                    ComponentArrangementForm componentForm = new ComponentArrangementForm("MEP-构件布置", uiapp.ActiveUIDocument.Document, uiapp);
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
