/*
 * Moves the user to a plan view and, when that succeeds, starts beam recognition by constructing a
 * BeamListener at its ShowForm step. Redirect errors and listener errors are caught separately,
 * and both return Failed; a false redirect returns Succeeded with nothing started.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BeamRecognitionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // With null commandData, uiApp is null and the redirect call throws inside the try, so
            // the command returns Failed.
            UIApplication uiApp = commandData?.Application;
            bool isRedirect;
            try
            {
                isRedirect = ViewRedirectHelper.RedirectToViewPlane(uiApp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }
            if (isRedirect)
            {
                try
                {
                    new BeamListener(uiApp, StepEnum.ShowForm);
                    return Result.Succeeded;
                }
                catch (Exception e)
                {
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }
    }
}
