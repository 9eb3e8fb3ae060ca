/*
 * Starts pile recognition by creating a PileListener at its ShowForm step, but only when the
 * active view could be redirected to a plan view. Otherwise the command ends as Succeeded with
 * nothing opened. One try block covers both steps, so an exception from either returns Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using System;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PileRecogntionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication commandDataApp = commandData.Application;
            UIDocument uidoc = commandDataApp.ActiveUIDocument;
            try
            {
                if (ViewRedirectHelper.RedirectToViewPlane(uidoc))
                {
                    new PileListener(commandDataApp, StepEnum.ShowForm);
                }
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
