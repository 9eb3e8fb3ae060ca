using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>The creators that work on walls with openings.</summary>
    public class AutoCreationTests
    {
        private const double Mm = 1 / 304.8;

        private static List<FamilyInstance> Instances(StandIn s, string family) =>
            new FilteredElementCollector(s.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Symbol.FamilyName == family).ToList();

        [Fact]
        public void ConstructionalColumns_AtEndsCornersLongSpansAndWideOpenings()
        {
            var s = new StandIn();
            s.Symbol(BuiltInCategory.OST_GenericModel, "构造柱", "默认").AddParameter("height", StorageType.Double);
            WallType type = s.WallType("砖墙200", 200 * Mm);
            Wall along = s.Wall(type, new XYZ(0, 0, 0), new XYZ(30, 0, 0));
            Wall corner = s.Wall(type, new XYZ(0, 0, 0), new XYZ(0, 10, 0));
            s.Doc.Create.NewOpening(along, new XYZ(20, 0, 0), new XYZ(28, 0, 7));
            // The settings: columns as wide as the wall at ends and corners, none more than 5 m apart, and beside openings wider than 2 m.
            var creator = new ConstructionalColumnCreator(s.UiApp, new List<Element> { along, corner });

            Assert.Equal(6, creator.CreateConstructColumn());

            List<FamilyInstance> columns = Instances(s, "构造柱");
            Assert.Empty(creator.errorElementList);
            double half = 100 * Mm;
            Assert.Equal(new[] { 0, 0, 15, 20 - half, 28 + half, 30 }.Select(x => System.Math.Round(x, 6)), columns.Select(c => System.Math.Round(((LocationPoint)c.Location).Point.X, 6)).OrderBy(x => x));
            // Each column's length runs along its wall.
            Assert.Equal(System.Math.PI / 2, ((LocationPoint)columns.Single(c => ((LocationPoint)c.Location).Point.IsAlmostEqualTo(new XYZ(0, 10, 0))).Location).Rotation, 6);
            Assert.All(columns, c => Assert.Equal("构造柱_200x200x3048", c.Symbol.Name));
            Assert.Equal(10, columns[0].Symbol.LookupParameter("height").AsDouble(), 6);

            // A second run finds the columns in place.
            Assert.Equal(0, new ConstructionalColumnCreator(s.UiApp, new List<Element> { along, corner }).CreateConstructColumn());
        }
    
        [Fact]
        public void ConstructionalColumns_WithoutTheirFamily_LeaveTheWallsSelectedAsErrors()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            var creator = new ConstructionalColumnCreator(s.UiApp, new List<Element> { wall });

            Assert.Equal(0, creator.CreateConstructColumn());
            creator.ShowError();

            Assert.Equal(new[] { wall }, creator.errorElementList);
            Assert.Equal(new[] { wall.Id }, s.UiApp.ActiveUIDocument.Selection.GetElementIds());
        }

        [Fact]
        public void FloorsByRectangleSelect_FillTheLoopTheWallsClose()
        {
            var s = new StandIn();
            FloorType floorType = s.Doc.AddElement(new FloorType(s.Doc) { Name = "现浇板" });
            floorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).Set(120 * Mm);
            WallType type = s.WallType("砖墙200", 200 * Mm);
            var walls = new List<Element>
            {
                s.Wall(type, new XYZ(0, 0, 0), new XYZ(20, 0, 0)), s.Wall(type, new XYZ(20, 0, 0), new XYZ(20, 20, 0)),
                s.Wall(type, new XYZ(20, 20, 0), new XYZ(0, 20, 0)), s.Wall(type, new XYZ(0, 20, 0), new XYZ(0, 0, 0)),
            };
            var creator = new AutoCreateFloor(s.UiApp);
            creator.SetCreateParam("现浇板", 0, 120, true, false);

            Assert.Equal(1, creator.CreateFloorsByRectangleSelect(ref walls, out string typeName));

            Floor floor = new FilteredElementCollector(s.Doc).OfClass(typeof(Floor)).Cast<Floor>().Single();
            Assert.Equal("现浇板", typeName);
            BoundingBoxXYZ box = floor.get_BoundingBox(null);
            Assert.True(new XYZ(0, 0, 0).IsAlmostEqualTo(new XYZ(box.Min.X, box.Min.Y, 0), 0.01));
            Assert.True(new XYZ(20, 20, 0).IsAlmostEqualTo(new XYZ(box.Max.X, box.Max.Y, 0), 0.01));
        }
    
        [Fact]
        public void LintelLine_OverhangsTheOpening_ButStopsAtTheWallEndAndTheNextOpening()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            FamilyInstance near = s.Doc.Create.NewFamilyInstance(new XYZ(1.75, 0, 0), s.Symbol(BuiltInCategory.OST_Doors, "双扇门", "M2521", 2.5, 0.5, 7), wall, s.Level, StructuralType.NonStructural);
            FamilyInstance next = s.Doc.Create.NewFamilyInstance(new XYZ(4.25, 0, 0), s.Symbol(BuiltInCategory.OST_Windows, "窗", "C1521", 1.5, 0.5, 7), wall, s.Level, StructuralType.NonStructural);
            var creator = new LintelCreator(s.UiApp, null, new List<Element> { wall });
            Curve wallCurve = ((LocationCurve)wall.Location).Curve;
            Curve lintel = null;
            XYZ middle = null;
            double z = 7 + 150 * Mm;

            Assert.True(creator.CreateLintelLoction(wallCurve, wallCurve.GetEndPoint(0), wallCurve.GetEndPoint(1), new XYZ(0.5, 0, z), new XYZ(3, 0, z),
                1, ref lintel, ref middle, 150, new List<Element> { near, next }));

            Assert.True(new XYZ(0, 0, z).IsAlmostEqualTo(lintel.GetEndPoint(0)));
            Assert.True(new XYZ(3.5, 0, z).IsAlmostEqualTo(lintel.GetEndPoint(1)));
        }
    
        /// <summary>Runs a step of a creator whose job runs beneath a progress window.</summary>
        private static object Step(object creator, string name, params object[] args) =>
            creator.GetType().GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(creator, args);

        [Fact]
        public void RingBeams_BreakAtTheWindowsTheyCross()
        {
            var s = new StandIn();
            s.Symbol(BuiltInCategory.OST_GenericModel, GlobalConsts.FamilyName_Beam, "默认");
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            s.Doc.Create.NewFamilyInstance(new XYZ(10, 0, 3), s.Symbol(BuiltInCategory.OST_Windows, "窗", "C1212", 4, 0.5, 4), wall, s.Level, StructuralType.NonStructural);
            var creator = new RingBeamCreator(s.UiApp, RingBeamSettingData.Instance(), new List<Wall> { wall });
            var curves = new List<Curve>();
            var beams = new List<Element>();
            // A beam 180 mm deep along the middle of the wall, its top 5 ft up: it crosses the window (3 ft to 7 ft).
            var middle = new List<Curve> { Line.CreateBound(new XYZ(0, 0, 5), new XYZ(20, 0, 5)) };
            object[] args = { System.Tuple.Create(wall, 0, middle), 180 * Mm, curves };

            Step(creator, "GetRingBeamCurves", args);
            curves = (List<Curve>)args[2];
            object[] create = { curves, s.Level, 180.0, 200.0, beams };
            Step(creator, "CreatRingBeam", create);

            Assert.Equal(new[] { 8.0, 8.0 }, curves.Select(c => System.Math.Round(c.Length, 6)));
            Assert.True(new XYZ(12, 0, 5).IsAlmostEqualTo(curves[1].GetEndPoint(0)));
            List<FamilyInstance> made = Instances(s, GlobalConsts.FamilyName_Beam);
            Assert.Equal(2, made.Count);
            Assert.All(made, b => Assert.Equal("圈梁_200x180", b.Symbol.Name));
            // Run again, the beams are found in place.
            Assert.Equal(0, Step(creator, "CreatRingBeam", new object[] { curves, s.Level, 180.0, 200.0, new List<Element>() }));
        }
    
        [Fact]
        public void ReservedHoles_WhereAPipeCrossesAWall()
        {
            var s = new StandIn();
            // The hole families' category, under the name the creator looks for.
            Category.GetCategory(s.Doc, BuiltInCategory.OST_Mass).Name = "壳体-方圆";
            s.Symbol(BuiltInCategory.OST_Mass, "圆形开洞", "墙上开洞-管线");
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            Pipe pipe = Pipe.Create(s.Doc, ElementId.InvalidElementId, ElementId.InvalidElementId, s.Level.Id, new XYZ(10, -5, 5), new XYZ(10, 5, 5));
            pipe.AddParameter("管道直径", StorageType.Double).Set(100 * Mm);
            var creator = new ReservedHoleCreator(s.UiApp, ReservedHoleSettingData.Instance(), new List<Element> { pipe });

            var hosts = (List<Element>)Step(creator, "GetBeReservedHoleElements");
            Step(creator, "ProcessPipe", pipe, hosts);

            Assert.Equal(new[] { wall.Id }, hosts.Select(h => h.Id));
            FamilyInstance hole = Assert.Single(Instances(s, "圆形开洞"));
            Assert.Same(wall, hole.Host);
            // Centred on the pipe: the sleeve is 40 mm wider than the pipe.
            Assert.True(new XYZ(10, 0, 5 - 70 * Mm).IsAlmostEqualTo(((LocationPoint)hole.Location).Point));
        }
    }
}
