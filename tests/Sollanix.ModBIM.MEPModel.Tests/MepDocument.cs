using System;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// A stand-in project set up for MEP modeling: a ground level with its plan open and one 3 m up,
    /// a pipe type whose routing preferences name a fitting for every kind of joint, a piping system
    /// type. Drawings are placed as they are (the drawing transform is the identity).
    /// </summary>
    internal class MepDocument
    {
        public readonly UIApplication UiApp = new UIApplication(new Application());
        public readonly Document Doc = new Document();
        public readonly Level Level;
        public readonly PipeType PipeType;
        public readonly PipingSystemType SystemType;

        /// <summary>
        /// The recognition commands open the progress window before they model, and the modeling
        /// loops let its bars repaint through the toolkit's helper: a window that is never built or
        /// shown stands in for it.
        /// </summary>
        static MepDocument()
        {
            ThreadingProgressHelper.ThreadingProgressWindow = (ProgressWindow)FormatterServices.GetUninitializedObject(typeof(ProgressWindow));
        }

        public MepDocument()
        {
            Doc.Application = UiApp.Application;
            Level = Level.Create(Doc, 0);
            Level.Create(Doc, MathTool.mmToRevit(3000));
            UiApp.ActiveUIDocument = new UIDocument(Doc) { ActiveView = ViewPlan.Create(Doc, ElementId.InvalidElementId, Level.Id) };
            Utils.InstanceBuilder._DwgTrans = Transform.Identity;
            SystemType = Doc.AddElement(new PipingSystemType(Doc) { Name = "给水" });
            PipeType = Doc.AddElement(new PipeType(Doc) { Name = "PPR" });
            Fittings(PipeType);
        }

        /// <summary>A fitting family of each part type, its type named after its rule group, set in the type's routing preferences.</summary>
        public T Fittings<T>(T type) where T : MEPCurveType
        {
            var parts = new[] { (RoutingPreferenceRuleGroupType.Elbows, PartType.Elbow), (RoutingPreferenceRuleGroupType.Junctions, PartType.Tee),
                (RoutingPreferenceRuleGroupType.Crosses, PartType.Cross), (RoutingPreferenceRuleGroupType.Transitions, PartType.Transition),
                (RoutingPreferenceRuleGroupType.Unions, PartType.Union) };
            var fittings = new Category(BuiltInCategory.INVALID, "管件");
            foreach ((RoutingPreferenceRuleGroupType group, PartType part) in parts)
            {
                Family family = Doc.AddElement(new Family(Doc) { Name = type.Name + "-" + group });
                family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).Set((int)part);
                FamilySymbol symbol = Doc.AddElement(new FamilySymbol(Doc) { Name = group.ToString(), Family = family, Category = fittings });
                type.RoutingPreferenceManager.AddRule(group, new RoutingPreferenceRule(symbol.Id, group.ToString()));
            }
            return type;
        }

        public static XYZ Mm(double x, double y, double z = 0) => new XYZ(MathTool.mmToRevit(x), MathTool.mmToRevit(y), MathTool.mmToRevit(z));

        public Pipe Pipe(XYZ start, XYZ end)
        {
            Pipe pipe = Autodesk.Revit.DB.Plumbing.Pipe.Create(Doc, SystemType.Id, PipeType.Id, Level.Id, start, end);
            pipe.Diameter = MathTool.mmToRevit(100);
            return pipe;
        }

        public T[] All<T>() where T : Element => new FilteredElementCollector(Doc).OfClass(typeof(T)).Cast<T>().ToArray();

        public static Line LineOf(Element run) => (Line)((LocationCurve)run.Location).Curve;

        /// <summary>Counts the steps a job reports.</summary>
        public class Steps : IProgress<int>
        {
            public int Count;
            public void Report(int value) => Count += value;
        }
    }
}
