using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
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
    }
}
