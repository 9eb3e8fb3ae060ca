using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    /// <summary>
    /// A stand-in Revit session: a document with a level and its plan open, and commands run on it.
    /// </summary>
    internal static class StandIn
    {
        public static UIApplication Application()
        {
            var document = new Document();
            Level level = Level.Create(document, 0);
            var uiApplication = new UIApplication(new Application()) { ActiveUIDocument = new UIDocument(document) };
            document.ActiveView = ViewPlan.Create(document, ElementId.InvalidElementId, level.Id);
            return uiApplication;
        }

        public static Result Run(string command, UIApplication uiApplication)
        {
            Type type = typeof(Command.BaseCommand).Assembly.GetType("Sollanix.ModBIM.MEPModel.AppAddin.Command." + command, true);
            var instance = (IExternalCommand)Activator.CreateInstance(type);
            string message = null;
            return instance.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
        }
    }
}
