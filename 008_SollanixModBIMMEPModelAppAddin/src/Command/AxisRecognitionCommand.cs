/*
 * Starts the axis recognition flow. The active UI document is passed to
 * ViewRedirectHelper.RedirectToViewPlane, and an AxisListener is constructed with
 * StepEnum.ShowForm only when that call returns true.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.Command;
using Sollanix.ModBIM.MEPModel.AppAddin.Listener;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// AxisRecognitionCommand
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AxisRecognitionCommand : BaseCommand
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
                // A false result from the redirect skips the listener but still falls through to
                // Succeeded.
                if (ViewRedirectHelper.RedirectToViewPlane(uiDoc))
                {
                    AxisListener listener = new AxisListener(uiApp, StepEnum.ShowForm);
                }

                return Result.Succeeded;
            }
            catch (Exception)
            {
                // Exceptions are turned into Failed here, so BaseCommand.Execute's own catch is
                // not reached for them. The message argument is not filled in.
                return Result.Failed;
            }
        }
    }
}
