/*
 * Base for the commands here: Revit calls the explicit Execute, which forwards to the overridable
 * DoExecute and turns any exception into Result.Failed without setting the message. Without an
 * override, DoExecute does nothing and succeeds.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    public class BaseCommand : IExternalCommand
    {
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                return DoExecute(commandData, ref message, elements);
            }
            catch (Exception ex)
            {
                return Result.Failed;
            }
        }

        protected virtual Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Result.Succeeded;
        }
    }
}
