using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// A stand-in document set up as a project for MEP modeling: one level, a pipe type whose
    /// routing preferences name a fitting for every kind of joint, a piping system type.
    /// </summary>
    internal class MepDocument
    {
        public readonly Document Doc = new Document();
        public readonly Level Level;
        public readonly PipeType PipeType;
        public readonly PipingSystemType SystemType;

        public MepDocument()
        {
            Level = Level.Create(Doc, 0);
            SystemType = Doc.AddElement(new PipingSystemType(Doc) { Name = "给水" });
            PipeType = Doc.AddElement(new PipeType(Doc) { Name = "PPR" });
            foreach (RoutingPreferenceRuleGroupType group in new[] { RoutingPreferenceRuleGroupType.Elbows, RoutingPreferenceRuleGroupType.Junctions,
                RoutingPreferenceRuleGroupType.Crosses, RoutingPreferenceRuleGroupType.Transitions, RoutingPreferenceRuleGroupType.Unions })
            {
                Family family = Doc.AddElement(new Family(Doc) { Name = "管件-" + group });
                FamilySymbol symbol = Doc.AddElement(new FamilySymbol(Doc) { Name = group.ToString(), Family = family });
                PipeType.RoutingPreferenceManager.AddRule(group, new RoutingPreferenceRule(symbol.Id, group.ToString()));
            }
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
    }
}
