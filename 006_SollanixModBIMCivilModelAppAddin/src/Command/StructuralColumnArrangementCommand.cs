/*
 * Opens the wall-based intelligent arrangement dialog in structural column mode after switching to
 * a plan view, following the same redirect, modal dialog and failure handling as the ring beam
 * command.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using IntelligentArrangementByWallForm = Sollanix.ModBIM.CivilModel.AppAddin.View.IntelligentArrangementByWallForm;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 根据墙布置结构柱
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class StructuralColumnArrangementCommand : BaseCommand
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
                // Same form as the ring beam command, told apart by the EnumForm value; Width is
                // set in the initializer after the constructor runs, so 320 overrides whatever
                // width the form sets for itself.
                IntelligentArrangementByWallForm designedForm = new IntelligentArrangementByWallForm(EnumForm.StructuralColumnArrangementCommand, uiApplication.ActiveUIDocument.Document, uiApplication)
                {
                    Width = 320
                };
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
