using System;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    /// <summary>
    /// A stand-in Revit session: a document with a level and its plan open, the pipe types and
    /// fittings the jobs work with, and commands run on it. Lengths in feet.
    /// </summary>
    internal class StandIn
    {
        public readonly UIApplication UiApp = new UIApplication(new Application());
        public readonly Document Doc = new Document();
        public readonly Level Level;
        public PipeType PipeType;
        public PipingSystemType PipeSystem;

        /// <summary>
        /// The recognition windows open the progress window before they model, and the modeling
        /// loops let its bars repaint: a window that is never built or shown stands in for it.
        /// </summary>
        static StandIn()
        {
            ThreadingProgressHelper.ThreadingProgressWindow = (ProgressWindow)FormatterServices.GetUninitializedObject(typeof(ProgressWindow));
        }

        public StandIn()
        {
            // As the add-in's startup does, for the family loader.
            Sollanix.ModBIM.MEPModel.Utils.InstanceBuilder.SetRevitVersion(UiApp.Application.VersionNumber);
            // The drawing's placement, which picking a drawing line records; here the drawing lies at the origin.
            Sollanix.ModBIM.MEPModel.Utils.InstanceBuilder._DwgTrans = Transform.Identity;
            Level = Level.Create(Doc, 0);
            UiApp.ActiveUIDocument = new UIDocument(Doc);
            Doc.ActiveView = ViewPlan.Create(Doc, ElementId.InvalidElementId, Level.Id);
        }

        public FamilySymbol Symbol(BuiltInCategory category, string family, string type)
        {
            var fam = Doc.AddElement(new Family(Doc) { Name = family, FamilyCategory = Category.GetCategory(Doc, category) });
            var symbol = Doc.AddElement(new FamilySymbol(Doc) { Family = fam, Name = type, FamilyName = family, Category = fam.FamilyCategory });
            symbol.Activate();
            return symbol;
        }

        /// <summary>A pipe type whose routing preferences give an elbow and a tee, and a piping system type.</summary>
        public StandIn WithPipes(string typeName = "MEP_卫浴设施常规", string systemName = "消防喷淋系统")
        {
            PipeType = Doc.AddElement(new PipeType(Doc) { Name = typeName, Category = Category.GetCategory(Doc, BuiltInCategory.OST_PipeCurves) });
            PipeType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Elbows,
                new RoutingPreferenceRule(Symbol(BuiltInCategory.OST_PipeFitting, "弯头", "标准").Id, ""));
            PipeType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Junctions,
                new RoutingPreferenceRule(Symbol(BuiltInCategory.OST_PipeFitting, "三通", "标准").Id, ""));
            PipeSystem = Doc.AddElement(new PipingSystemType(Doc) { Name = systemName, Category = Category.GetCategory(Doc, BuiltInCategory.OST_PipingSystem) });
            // The category names of the project template the add-in's type lists read.
            PipeType.Category.Name = "管线";
            PipeSystem.Category.Name = "系统类型";
            return this;
        }

        public Pipe Pipe(XYZ start, XYZ end)
        {
            Pipe pipe = Autodesk.Revit.DB.Plumbing.Pipe.Create(Doc, PipeSystem.Id, PipeType.Id, Level.Id, start, end);
            pipe.Diameter = 100 / 304.8;
            return pipe;
        }

        public T[] All<T>() where T : Element => new FilteredElementCollector(Doc).OfClass(typeof(T)).Cast<T>().ToArray();

        public static Result Run(string command, UIApplication uiApplication)
        {
            Type type = typeof(Command.BaseCommand).Assembly.GetType("Sollanix.ModBIM.MEPModel.AppAddin.Command." + command, true);
            var instance = (IExternalCommand)Activator.CreateInstance(type);
            string message = null;
            return instance.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
        }
    }
}
