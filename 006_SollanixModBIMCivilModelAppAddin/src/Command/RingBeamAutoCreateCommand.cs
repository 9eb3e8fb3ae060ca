/*
 * Opens the wall-based intelligent arrangement dialog in ring beam mode once a plan view is
 * active, and turns any exception from either step into a failed result.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RingBeamAutoCreateCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApplication = commandData?.Application;

            bool resultData;
            try
            {
                resultData = ViewRedirectHelper.RedirectToViewPlane(uiApplication.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            // When the redirect helper returns false the command ends as succeeded with nothing
            // done; only an exception from the redirect yields Failed.
            if (resultData == false)
            {
                return Result.Succeeded;
            }
            try
            {
                // The EnumForm value is what tells this use of the shared form apart from the
                // structural column command; ShowDialog is modal, so the result is returned only
                // after the dialog closes.
                IntelligentArrangementByWallForm designedForm = new IntelligentArrangementByWallForm(EnumForm.RingBeamAutoCreateCommand, uiApplication.ActiveUIDocument.Document, uiApplication);
                designedForm.ShowDialog();
            }
            catch (Exception)
            {
                return Result.Failed;
            }

            return Result.Succeeded;
        }
    }
}
