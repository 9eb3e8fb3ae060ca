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
        private static GridParam Axis(string name, Curve curve) => new GridParam(new List<Curve> { curve }, name, 0);

        [Fact]
        public void AxisNet_GridsTakeTheirDrawingNamesAndSpanTheLevels()
        {
            var m = new MepDocument();
            m.Doc.AddElement(new GridType(m.Doc) { Name = "轴网" });
            var axes = new GridsParam(new[]
            {
                Axis("1", Line.CreateBound(Mm(0, 0), Mm(0, 6000))),
                Axis("2", Line.CreateBound(Mm(4000, 0), Mm(4000, 6000))),
                Axis("A", Line.CreateBound(Mm(-500, 0), Mm(4500, 0))),
                Axis("1/A", Arc.Create(Mm(0, 0), MathTool.mmToRevit(8000), 0, 1, XYZ.BasisX, XYZ.BasisY)),
            }, "轴网");
            InstanceBuilder._DwgTrans = Transform.CreateTranslation(Mm(1000, 0, 50));

            Assert.Equal(1, InstanceBuilder.CreateGrids(m.UiApp, axes));

            Grid[] grids = m.All<Grid>().Where(g => !g.IsCurved).ToArray();
            Assert.Equal(new[] { "1", "2", "A" }, grids.Select(g => g.Name).OrderBy(n => n));
            Line one = (Line)grids.Single(g => g.Name == "1").Curve;
            Assert.True(one.GetEndPoint(0).IsAlmostEqualTo(Mm(1000, 6000, -200), 1e-6));
            // The two parallel grids are dimensioned at both ends in the plan view; the single one is not.
            Assert.Equal(2, m.All<Dimension>().Length);
            Assert.Equal("1/A", Assert.Single(m.All<MultiSegmentGrid>()).Name);
            Assert.Equal(0, InstanceBuilder.CreateGrids(m.UiApp, new GridsParam(axes._gridparam, "其他")));
        }

        [Fact]
        public void Ducts_AreBuiltAtTheirSizesAndLinkedAtTheirJoints()
        {
            var m = new MepDocument();
            Settings.Use<DuctTransConfig>(Settings.Copy("MEP模型改移-风管/Config/ConfigData.xml"));
            DuctType type = m.Fittings(m.Doc.AddElement(new DuctType(m.Doc) { Name = "镀锌钢板", Shape = ConnectorProfileType.Rectangular }));
            type.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).Set("矩形风管");
            m.Doc.AddElement(new MechanicalSystemType(m.Doc) { Name = "送风" });
            var ducts = new DuctSystem("SF-1", "送风", "矩形风管-镀锌钢板", 2800, new[]
            {
                new InstanceParam(Mm(0, 0), Mm(3000, 0), 630, 320, 0, 1),
                new InstanceParam(Mm(3000, 0), Mm(3000, 2000), 630, 0.05, 0, 2),
                new InstanceParam(Mm(0, 500), Mm(0, 500.01), 400, 200, 0, 3),
            }, new List<List<int>> { new List<int> { 1, 2 } }, 1);
            var steps = new Steps();

            Assert.Equal(3, InstanceBuilder.JdCreateDuctSystem(m.Doc, ducts, steps));

            Duct[] built = m.All<Duct>().OrderBy(d => LineOf(d).Length).ToArray();
            Assert.Equal(2, built.Length);
            Assert.Equal(MathTool.mmToRevit(630), built[1].Width, 6);
            Assert.Equal(MathTool.mmToRevit(320), built[1].Height, 6);
            Assert.Equal(MathTool.mmToRevit(2800), built[1].get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), 6);
            // Bottom alignment: the offset is the bottom of the duct, so its centre line rises by half its height.
            Assert.Equal(MathTool.mmToRevit(160), LineOf(built[1]).GetEndPoint(0).Z, 6);
            Assert.Equal("Elbows", Assert.Single(m.All<FamilyInstance>()).Symbol.Name);
            Assert.Equal(4, steps.Count);

            Assert.Equal(0, InstanceBuilder.JdCreateDuctSystem(m.Doc, new DuctSystem("SF-2", "送风", "镀锌钢板", 0, ducts._MyDuctInstanceParam, ducts._IntListArr, 1), steps));
        }

        [Fact]
        public void CableTrays_AreBuiltOfTheTypeTheListNamesAndJoinedAtTheirCorner()
        {
            var m = new MepDocument();
            var type = m.Doc.AddElement(new CableTrayType(m.Doc) { Name = "梯级式", Category = Category.GetCategory(m.Doc, BuiltInCategory.OST_CableTray) });
            type.Category.Name = "线缆桥架类型";
            type.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).Set("带配件的电缆桥架");
            type.Elbow = m.Doc.AddElement(new FamilySymbol(m.Doc) { Name = "水平弯通" });
            var trays = new CableTraySystem("QJ-1", "带配件的电缆桥架-梯级式", 2600, new[]
            {
                new InstanceParam(Mm(0, 0), Mm(3000, 0), 300, 100, 0, 1),
                new InstanceParam(Mm(3000, 0), Mm(3000, 2000), 300, 100, 0, 2),
            }, new List<List<int>> { new List<int> { 1, 2 } }, 1);
            var steps = new Steps();

            Assert.Equal(3, InstanceBuilder.JdCreateCableTraySystem(m.Doc, trays, steps));

            CableTray[] built = m.All<CableTray>();
            Assert.Equal(2, built.Length);
            Assert.All(built, t => Assert.Equal(MathTool.mmToRevit(300), t.Width, 6));
            Assert.Equal(MathTool.mmToRevit(2600), built[0].get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), 6);
            Assert.Equal("水平弯通", Assert.Single(m.All<FamilyInstance>()).Symbol.Name);
            Assert.Equal(0, InstanceBuilder.JdCreateCableTraySystem(m.Doc, new CableTraySystem("QJ-2", "梯级式", 0, trays._MyCableTrayInstanceParam, trays._IntListArr, 1), steps));
        }

        [Fact]
        public void Pipes_AreBuiltAtTheirSizesOrTheSystemSizeAndJoinedAtTheirTee()
        {
            var m = new MepDocument();
            var pipes = new PipeSystem("J-1", "给水", "PPR", 65, 3200, new[]
            {
                new PipeInstanceParam(Mm(0, 0), Mm(3000, 0), 100, 1),
                new PipeInstanceParam(Mm(3000, 0), Mm(6000, 0), 0, 2),
                new PipeInstanceParam(Mm(3000, 0), Mm(3000, 2000), 50, 3),
            }, new List<List<int>> { new List<int> { 1, 2, 3 } });

            Assert.Equal(4, InstanceBuilder.JdCreatePipeSystem(m.Doc, pipes, 0, new Steps()));

            Assert.Equal(new[] { 50.0, 65, 100 }, m.All<Pipe>().Select(p => System.Math.Round(MathTool.RevitTomm(p.Diameter))).OrderBy(d => d));
            Assert.All(m.All<Pipe>(), p => Assert.Equal(MathTool.mmToRevit(3200), p.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), 6));
            Assert.Equal("Junctions", Assert.Single(m.All<FamilyInstance>()).Symbol.Name);
        }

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
            var system = new SprinklerSystem("ZP-1", "给水", "PPR", 3000, new[]
            {
                new PipeInstanceParam(Mm(0, 0), Mm(3000, 0), 100),
                new PipeInstanceParam(Mm(3000, 0), Mm(3000, 2000), 100),
                new PipeInstanceParam(Mm(3000, 2000), Mm(3000, 4000), 100),
            }, new[] { new MyXYZ(Mm(3000, 0), 2) }, "标准喷头-上喷", 3200, "标准喷头-下喷", 2800, new[] { Mm(1000, 0) });
            var mains = new MepDocument();
            SprinklerHeads(mains);

            Assert.Equal(3, InstanceBuilder.JdCreateSpraySystem(mains.Doc, system, 25, 1, 2, true, 80, 0, new Steps()));

            Line[] runs = mains.All<Pipe>().Select(LineOf).OrderBy(l => l.Length).ToArray();
            Assert.Equal(2, runs.Length);
            Assert.Equal(MathTool.mmToRevit(4000), runs[1].Length, 6);
            Assert.Equal("Elbows", Assert.Single(mains.All<FamilyInstance>()).Symbol.Name);

            var all = new MepDocument();
            SprinklerHeads(all);
            InstanceBuilder.JdCreateSpraySystem(all.Doc, system, 25, 1, 2, false, 80, 0, new Steps());
            FamilyInstance[] placed = all.All<FamilyInstance>().Where(f => f.Symbol.Family.Name == "标准喷头").ToArray();
            Assert.Equal(new[] { "上喷", "下喷" }, placed.Select(f => f.Symbol.Name).OrderBy(n => n));
            Assert.Equal(2, all.All<Pipe>().Count(p => System.Math.Abs(LineOf(p).Direction.Z) > 0.99));
        }
    }
}
