using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.StructureAPI.Modeling;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>Each modeling class builds its elements from model parameters such as the recognition makes.</summary>
    public class ModelingTests
    {
        private const double Mm = 1 / 304.8;

        public ModelingTests()
        {
            // The drawing lies where the model does.
            InstanceBuilder._DwgTrans = Transform.Identity;
        }

        private static List<T> All<T>(StandIn s) where T : Element =>
            new FilteredElementCollector(s.Doc).OfClass(typeof(T)).Cast<T>().ToList();

        private static GridParam Axis(string name, double x0, double y0, double x1, double y1) =>
            new GridParam(new List<Curve> { Line.CreateBound(new XYZ(x0, y0, 0), new XYZ(x1, y1, 0)) }, name, 1);

        [Fact]
        public void AxisNet_MakesOneGridPerAxisOfTheType()
        {
            var s = new StandIn();
            GridType type = s.Doc.AddElement(new GridType(s.Doc) { Name = "轴网" });
            var axes = new GridsParam(new[] { Axis("A", 0, 0, 30, 0), Axis("1", 0, -5, 0, 25), Axis("2", 20, 25, 20, -5) }, "轴网");

            new AxisNetModeling().CreateGrids(s.UiApp, axes, 3);

            List<Grid> grids = All<Grid>(s);
            Assert.Equal(new[] { "1", "2", "A" }, grids.Select(g => g.Name).OrderBy(n => n));
            Assert.All(grids, g => Assert.Equal(type.Id, g.GetTypeId()));
            Line two = (Line)grids.Single(g => g.Name == "2").Curve;
            Assert.True(two.GetEndPoint(0).Y > two.GetEndPoint(1).Y);
        }
    
        [Fact]
        public void Walls_OfANewTypeAsWideAsAsked_StandOnTheLevelUpToTheNext()
        {
            var s = new StandIn();
            s.WallType("基本墙", 0.5);
            var walls = new WallsParam(new Curve[] { Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), Line.CreateBound(new XYZ(20, 0, 0), new XYZ(20, 15, 0)) },
                "Q1", "基本墙", 200 * Mm, 0, false, "C30");

            Assert.Equal(2, new WallModeling().StartGengrate(s.UiApp, walls, 2));

            List<Wall> made = All<Wall>(s);
            Assert.Equal(2, made.Count);
            Assert.All(made, w => Assert.Equal("Q1", w.WallType.Name));
            Assert.Equal(200 * Mm, made[0].WallType.Width, 6);
            Assert.All(made, w => Assert.Equal(s.Up.Id, w.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()));
        }

        [Fact]
        public void Columns_OfTheSectionAsked_StandAtTheirPoints()
        {
            var s = new StandIn();
            FamilySymbol template = s.Symbol(BuiltInCategory.OST_Columns, "矩形柱", "默认");
            template.AddParameter("Width", StorageType.Double).Set(1.0);
            template.AddParameter("Height", StorageType.Double).Set(1.0);
            var columns = new ColumnsParam(new HyRectangle("KZ1", 0, 0, 500 * Mm, 600 * Mm), "KZ1", "矩形柱", 0,
                new[] { new ColumnParam(new XYZ(0, 0, 0), 0, 0, 0, "C30"), new ColumnParam(new XYZ(20, 0, 0), System.Math.PI / 2, 0, 0, "C30") }, "C30");

            Assert.Equal(2, new ColumnModeling().StartGengrate(s.UiApp, columns, 2));

            List<FamilyInstance> made = All<FamilyInstance>(s);
            Assert.Equal(2, made.Count);
            Assert.Equal("KZ1", made[0].Symbol.Name);
            Assert.Equal(600 * Mm, made[0].Symbol.LookupParameter("Width").AsDouble(), 6);
            Assert.Equal(500 * Mm, made[0].Symbol.LookupParameter("Height").AsDouble(), 6);
            Assert.True(new XYZ(20, 0, 0).IsAlmostEqualTo(((LocationPoint)made[1].Location).Point));
            Assert.Equal(System.Math.PI / 2, ((LocationPoint)made[1].Location).Rotation, 6);
            Assert.Equal(s.Up.Id, made[0].get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId());
        }
    
        [Fact]
        public void Floors_OfTheTypeMadeAsThickAsAsked_CoverEachOutline()
        {
            var s = new StandIn();
            FloorType type = s.Doc.AddElement(new FloorType(s.Doc) { Name = "现浇板" });
            type.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(new List<CompoundStructureLayer>
            {
                new CompoundStructureLayer(120 * Mm, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId)
            }));
            type.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).Set(120 * Mm);
            var outlines = new List<CurveArray> { new CurveArray(), new CurveArray() };
            foreach (Curve c in StandIn.Rectangle(0, 0, 10, 10)) outlines[0].Append(c);
            foreach (Curve c in StandIn.Rectangle(10, 0, 20, 10)) outlines[1].Append(c);

            List<Floor> floors = new FloorModeling().CreateFloors(s.UiApp, outlines, "楼板", "现浇板", 100, 150, true, out string typeName);

            Assert.Equal(2, floors.Count);
            Assert.Equal("现浇板mm150mm", typeName);
            Assert.All(floors, f => Assert.Equal(typeName, f.FloorType.Name));
            Assert.Equal(150 * Mm, FamilyTool.GetCoreWidth(floors[0].FloorType), 6);
            Assert.Equal(100 * Mm, floors[0].get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble(), 6);
            Assert.Equal(1, floors[0].get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).AsInteger());
        }

        [Fact]
        public void Beams_OneTypePerSection_LieAlongTheirCurves()
        {
            var s = new StandIn();
            // The beam family and its width and height parameters, under the names the modeling looks for.
            FamilySymbol template = s.Symbol(BuiltInCategory.OST_StructuralFraming, InstanceBuilder.beamFamilyTemplateName, "默认");
            template.AddParameter("哴", StorageType.Double);
            template.AddParameter("戮", StorageType.Double);
            var beams = new BeamsParam(new Curve[] { Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), Line.CreateBound(new XYZ(0, 10, 0), new XYZ(20, 10, 0)) },
                "KL1", "KL1", new TMPoint(300 * Mm, 600 * Mm), 0, new[] { new TMPoint(0, 0), new TMPoint(250 * Mm, 500 * Mm) }, new[] { 0.0, 0.0 });

            Assert.Equal(2, new BeamModeling().StartGengrate(s.UiApp, beams));

            List<FamilyInstance> made = All<FamilyInstance>(s);
            Assert.Equal(new[] { "KL1-250*500", "KL1-300*600" }, made.Select(b => b.Symbol.Name).OrderBy(n => n));
            FamilyInstance first = made.Single(b => b.Symbol.Name == "KL1-300*600");
            Assert.Equal(600 * Mm, first.Symbol.LookupParameter("戮").AsDouble(), 6);
            Assert.Equal(20, ((LocationCurve)first.Location).Curve.Length, 6);
        }

        [Fact]
        public void PilesAndCaps_OfANewType_StandAtTheirPoints()
        {
            var s = new StandIn();
            FamilySymbol pileTemplate = s.Symbol(BuiltInCategory.OST_StructuralFoundation, "圆桩", "默认");
            pileTemplate.AddParameter("Diameter", StorageType.Double);
            FamilySymbol capTemplate = s.Symbol(BuiltInCategory.OST_StructuralColumns, "矩形承台", "默认");
            capTemplate.AddParameter("Width", StorageType.Double);
            capTemplate.AddParameter("Height", StorageType.Double);
            var piles = new PilesParam(new Sphere("ZH1", 0, 0, 800 * Mm), "ZH1", "圆桩", -2,
                new[] { new PileParam(new XYZ(0, 0, 0), 0, 0, "C30"), new PileParam(new XYZ(10, 0, 0), 0, 0, "C30") }, "C30");
            var caps = new CapsParam(new HyRectangle("CT1", 0, 0, 1500 * Mm, 1500 * Mm), "CT1", "矩形承台", -1,
                new[] { new CapParam(new XYZ(10, 0, 0), 0, 0, "C30") }, "C30");

            Assert.Equal(2, new PilesModeling().StartGengrate(s.UiApp, piles, 2));
            Assert.Equal(1, new CapsModeling().StartGengrate(s.UiApp, caps, 1));

            List<FamilyInstance> made = All<FamilyInstance>(s);
            FamilyInstance pile = made.First(i => i.Symbol.Name == "ZH1");
            Assert.Equal(800 * Mm, pile.Symbol.LookupParameter("Diameter").AsDouble(), 6);
            Assert.Equal(-2, pile.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble(), 6);
            FamilyInstance cap = made.Single(i => i.Symbol.Name == "CT1");
            Assert.True(new XYZ(10, 0, 0).IsAlmostEqualTo(((LocationPoint)cap.Location).Point));
            Assert.Equal(1500 * Mm, cap.Symbol.LookupParameter("Width").AsDouble(), 6);
        }

        [Fact]
        public void DoorsAndWindows_GoIntoTheWallsAtTheirPoints()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙", 0.66), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            s.Symbol(BuiltInCategory.OST_Doors, "单扇门", "M1021");
            var doors = new DoorWindowsParam("M1021", "门", "单扇门vsM1021", new[] { new XYZ(5, 0, 0), new XYZ(15, 0, 0), new XYZ(5, 30, 0) },
                new TMPoint(2100 * Mm, 1000 * Mm), 0, false, new[] { 1, 0, 0 }, new[] { 0, 0, 0 }, new[] { 0, 0, 0 });

            Assert.Equal(2, new DoorWindowModeling().StartGengrate(s.UiApp, doors, 3));

            List<FamilyInstance> made = All<FamilyInstance>(s);
            Assert.Equal(2, made.Count);
            Assert.All(made, d => Assert.Same(wall, d.Host));
            Assert.Equal("M1021", made[0].Symbol.Name);
            Assert.True(made[0].FacingFlipped);
            Assert.False(made[1].FacingFlipped);
        }
    }
}
