/*
 * Starts column recognition from a plan view by creating a ColumnListener at its form-showing
 * step. This is the same flow as ColumnRecognitionByColumnSheetCommand, but without the family
 * check and with true as the listener's third argument.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ColumnRecognitionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;

            //在楼层平面中点击
            bool redirected;
            try
            {
                redirected = ViewRedirectHelper.RedirectToViewPlane(uiApp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (!redirected)
            {
                return Result.Succeeded;
            }

            try
            {
                // Any exception from the listener's constructor fails the command. Otherwise the
                // command succeeds at once.
                ColumnListener columnListener = new ColumnListener(uiApp, StepEnum.ShowForm, true);
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
