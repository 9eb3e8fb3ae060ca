/*
 * Opens the lintel arrangement form after moving the active view to a plan view. The shared
 * IntelligentArrangementByWallForm learns which command it serves through
 * EnumForm.LintelArrangementCommand and also receives the document and application. It is shown
 * modally, so the command returns only after the form closes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using System;


namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class LintelArrangementCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData?.Application;
            try
            {
                // If the redirect returns false, the command ends as Succeeded without showing the
                // form.
                if (!ViewRedirectHelper.RedirectToViewPlane(uiapp.ActiveUIDocument)) return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            try
            {
                var form = new IntelligentArrangementByWallForm(EnumForm.LintelArrangementCommand, uiapp.ActiveUIDocument.Document, uiapp);
                form.ShowDialog();
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
