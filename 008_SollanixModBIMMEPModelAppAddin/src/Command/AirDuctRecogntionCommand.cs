/*
 * Starts the air-duct recognition flow. The active UI document goes to
 * ViewRedirectHelper.RedirectToViewPlane first, and an AirDuctListener is created with
 * StepEnum.ShowForm only when that call returns true.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.Command;
using Sollanix.ModBIM.MEPModel.AppAddin.Listener;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewRedirect;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// AirDuctRecogntionCommand
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AirDuctRecogntionCommand : BaseCommand
    {
        /// <summary>
        ///  Override excute method
        /// </summary>
        /// <param name="commandData">ExternalCommandData</param>
        /// <param name="message">msg</param>
        /// <param name="elements">selected elements</param>
        /// <returns>Result</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            try
            {
                // When the redirect returns false, no listener is created and the command still
                // returns Succeeded.
                if (ViewRedirectHelper.RedirectToViewPlane(uiDoc))
                {
                    AirDuctListener airDuckListener = new AirDuctListener(uiApp, StepEnum.ShowForm);
                }

                return Result.Succeeded;
            }
            catch (Exception)
            {
                // An exception from the redirect or from the listener constructor becomes Failed
                // here, before BaseCommand.Execute's own catch can see it. The message argument is
                // left unchanged.
                return Result.Failed;
            }
        }
    }
}
