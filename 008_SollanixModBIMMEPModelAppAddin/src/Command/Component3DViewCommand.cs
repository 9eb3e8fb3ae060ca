/*
 * Creates a component 3D view for the active UI document by calling
 * View3DHelper.CreateComponent3DView. It returns Succeeded when the call completes and Failed when
 * it throws.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Sollanix.ModBIM.MEPModel.AppAddin.Command;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// Component3DViewCommand
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Component3DViewCommand : BaseCommand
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
            try
            {
                // Only the active UI document is passed. The commandData elements and message are
                // not used by this command.
                View3DHelper.CreateComponent3DView(commandData.Application.ActiveUIDocument);
                return Result.Succeeded;
            }
            catch (Exception)
            {
                // The exception itself is dropped, so Revit receives Failed with no message text.
                return Result.Failed;
            }
        }
    }
}
