/*
 * Builds a sprinkler system with InstanceBuilder.JdCreateSpraySystem in a new MepDocument and
 * checks the pipes and fittings it leaves. The shared SpraySymbolConfig is first set from the
 * shipped file. The head family is added to each document because the system names its head types
 * by family and type.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Xunit;
using static Sollanix.ModBIM.MEPModel.Tests.MepDocument;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// Each modeling class builds its elements from a model parameter made here, as the
    /// recognition commands hand it over through InstanceBuilder.
    /// </summary>
    public class ModelingTests
    {
        /// <summary>
        /// One head family with two types, matching the names the system passes as family-type
        /// pairs.
        /// </summary>
        private static void SprinklerHeads(MepDocument m)
        {
            var heads = m.Doc.AddElement(new Family(m.Doc) { Name = "标准喷头" });
            var category = new Category(BuiltInCategory.INVALID, "喷头");
            foreach (string name in new[] { "上喷", "下喷" })
                m.Doc.AddElement(new FamilySymbol(m.Doc) { Name = name, Family = heads, Category = category });
        }

        [Fact]
        public void SprinklerMains_MergeCollinearPiecesAndJoinAtTheirCorner_AndHeadsGoUpAndDown()
        {
            Settings.Use<SpraySymbolConfig>(Settings.Copy("MEP模型改移-喷淋/Config/SpraySymbolConfig.xml"));
            // The second and third pieces lie on one line at x = 3000 mm, from y 0 to 2000 and
            // from 2000 to 4000; the first piece meets them at a right angle at (3000, 0).
            var system = new SprinklerSystem("ZP-1", "给水", "PPR", 3000, new[]
            {
                new PipeInstanceParam(Mm(0, 0), Mm(3000, 0), 100),
                new PipeInstanceParam(Mm(3000, 0), Mm(3000, 2000), 100),
                new PipeInstanceParam(Mm(3000, 2000), Mm(3000, 4000), 100),
            }, new[] { new MyXYZ(Mm(3000, 0), 2) }, "标准喷头-上喷", 3200, "标准喷头-下喷", 2800, new[] { Mm(1000, 0) });
            var mains = new MepDocument();
            SprinklerHeads(mains);

            Assert.Equal(3, InstanceBuilder.JdCreateSpraySystem(mains.Doc, system, 25, 1, 2, true, 80, 0, new Steps()));

            // With the flag true the collinear pieces become one 4000 mm run, so two runs remain,
            // 3000 and 4000 mm long, and the only family instance is the elbow at the corner, its
            // type named after its rule group.
            Line[] runs = mains.All<Pipe>().Select(LineOf).OrderBy(l => l.Length).ToArray();
            Assert.Equal(2, runs.Length);
            Assert.Equal(MathTool.mmToRevit(4000), runs[1].Length, 6);
            Assert.Equal("Elbows", Assert.Single(mains.All<FamilyInstance>()).Symbol.Name);

            // This is a second document, so only instances from the run with the flag false are
            // counted below.
            var all = new MepDocument();
            SprinklerHeads(all);
            InstanceBuilder.JdCreateSpraySystem(all.Doc, system, 25, 1, 2, false, 80, 0, new Steps());
            FamilyInstance[] placed = all.All<FamilyInstance>().Where(f => f.Symbol.Family.Name == "标准喷头").ToArray();
            Assert.Equal(new[] { "上喷", "下喷" }, placed.Select(f => f.Symbol.Name).OrderBy(n => n));
            Assert.Equal(2, all.All<Pipe>().Count(p => System.Math.Abs(LineOf(p).Direction.Z) > 0.99));
        }
    }
}
