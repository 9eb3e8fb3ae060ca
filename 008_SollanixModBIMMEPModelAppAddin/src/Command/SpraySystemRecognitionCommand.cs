/*
 * Opens the sprinkler system settings form for the active document after redirecting the active
 * view to a plan view. A redirect exception returns Failed. A false redirect returns Succeeded
 * without opening anything. Any exception while creating or showing the form returns Failed.
 * Unlike the arrangement commands, this form gets the document and application but no title
 * string.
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
    /// 喷淋系统
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SpraySystemRecognitionCommand : BaseCommand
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
            // If commandData is null, uiapp is null too, and the redirect call throws inside the
            // try, so the outcome is Result.Failed.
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
                    // The form takes the active document and the application separately; the
                    // document is read after the redirect, so it is the document whose view was
                    // just switched.
                    SpraySystemSettingForm componentForm = new SpraySystemSettingForm(uiapp.ActiveUIDocument.Document, uiapp);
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
