using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    /// <summary>
    /// A stand-in Revit session: a document with a level, the template's plan types and the level's plan open, and commands run on it.
    /// </summary>
    internal static class StandIn
    {
        public static UIApplication Application()
        {
            var document = new Document();
            Level level = Level.Create(document, 0);
            // The plan types of the project template.
            var floorPlan = document.AddElement(new ViewFamilyType(document) { ViewFamily = ViewFamily.FloorPlan, Name = "楼层平面" });
            document.AddElement(new ViewFamilyType(document) { ViewFamily = ViewFamily.StructuralPlan, Name = "工程平面" });
            var uiApplication = new UIApplication(new Application());
            uiApplication.ActiveUIDocument = new UIDocument(document) { ActiveView = ViewPlan.Create(document, floorPlan.Id, level.Id) };
            return uiApplication;
        }

        public static Result Run(string command, UIApplication uiApplication)
        {
            Type type = typeof(Command.BaseCommand).Assembly.GetType("Sollanix.ModBIM.CivilModel.AppAddin.Command." + command, true);
            var instance = (IExternalCommand)Activator.CreateInstance(type, true);
            string message = null;
            return instance.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
        }
    }
}
