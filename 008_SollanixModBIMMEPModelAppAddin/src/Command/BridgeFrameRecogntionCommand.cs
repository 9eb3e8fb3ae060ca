/*
 * Starts the bridge-frame recognition flow. The active UI document is first sent to
 * ViewRedirectHelper.RedirectToViewPlane, and a BridgeFrameListener is constructed with
 * StepEnum.ShowForm only when that returns true.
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
    /// BridgeFrameRecogntionCommand
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BridgeFrameRecogntionCommand : BaseCommand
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
                // If the redirect returns false, no listener is built, and the method still
                // returns Succeeded.
                if (ViewRedirectHelper.RedirectToViewPlane(uiDoc))
                {
                    BridgeFrameListener bridgeFrameListener = new BridgeFrameListener(uiApp, StepEnum.ShowForm);
                }

                return Result.Succeeded;
            }
            catch (Exception)
            {
                // Any exception from the redirect or the listener constructor is reported as
                // Failed here, ahead of the catch in BaseCommand.Execute. The message argument is
                // not set.
                return Result.Failed;
            }
        }
    }
}
