/*
 * Opens the component arrangement dialog in site component mode once a plan view is active; a
 * false redirect result ends the command as succeeded with nothing done, and exceptions from
 * either step return Failed.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 工地构件
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SiteComponentCommand : BaseCommand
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

            if (resultData == false)
            {
                return Result.Succeeded;
            }
            try
            {
                // The EnumForm value tells the shared form which mode to use; ShowDialog is modal,
                // so the command result is only returned after the user closes the dialog.
                ComponentArrangementForm designedForm = new ComponentArrangementForm(EnumForm.SiteComponentCommand, uiApplication.ActiveUIDocument.Document, uiApplication);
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
