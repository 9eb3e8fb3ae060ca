/*
 * Starts pile cap recognition. After the active view is redirected to a plan view, a
 * PileCapListener is created at its ShowForm step. If the redirect returns false, the command ends
 * as Succeeded. Exceptions in either step return Failed.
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
    public class PileCapRecognitionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication commandDataApp = commandData?.Application;
            try
            {
                if (!ViewRedirectHelper.RedirectToViewPlane(commandDataApp.ActiveUIDocument))
                    return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            try
            {
                // Creating the listener is the whole action here, and its instance is not kept.
                new PileCapListener(commandDataApp, StepEnum.ShowForm);
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
