/*
 * Starts door and window recognition. It moves to a plan view and then creates a
 * DoorWindowListener at its form-showing step, following the same pattern as the column
 * recognition commands.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class DoorWindowsRecognitionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;

            //在楼层平面中点击
            bool redirected;
            try
            {
                // Exceptions fail the command. A false result skips recognition and still reports
                // success.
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
                // The listener is created and not kept. Any exception from its constructor fails
                // the command.
                DoorWindowListener columnListener = new DoorWindowListener(uiApp, StepEnum.ShowForm);
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
