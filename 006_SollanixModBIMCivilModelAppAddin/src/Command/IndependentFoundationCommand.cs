/*
 * Starts the independent foundation workflow. The active view is first moved to a plan view
 * through ViewRedirectHelper, and then an IndependentFoundationListener is created at its ShowForm
 * step. If the redirect returns false, the command ends as Succeeded with nothing opened. An
 * exception in either step returns Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class IndependentFoundationCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication commandDataApp = commandData?.Application;
            try
            {
                if (!ViewRedirectHelper.RedirectToViewPlane(commandDataApp.ActiveUIDocument))
                {
                    return Result.Succeeded;
                }
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            try
            {
                // Constructing the listener is the whole action here, and the instance is not
                // kept.
                new IndependentFoundationListener(commandDataApp, StepEnum.ShowForm);
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
