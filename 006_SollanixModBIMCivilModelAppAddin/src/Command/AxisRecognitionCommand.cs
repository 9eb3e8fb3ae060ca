/*
 * Moves the user to a plan view and, when that succeeds, starts axis recognition by constructing
 * an AxisListener at its ShowForm step. Returns Succeeded even when no redirect happens, and
 * Failed on any exception from the redirect or the listener.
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
    public class AxisRecognitionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            try
            {
                if (ViewRedirectHelper.RedirectToViewPlane(uiDoc))
                {
                    new AxisListener(uiApp, StepEnum.ShowForm);
                }
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                return Result.Failed;
            }
        }
    }
}
