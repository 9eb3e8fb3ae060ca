/*
 * Feeds shapes as the drawing engine reports them, such as ColumnsParam, WallsParam and
 * PilesParam, into the recognition view models. It edits the listed rows as a user would and
 * checks the elements that CreateModeling or InstanceBuilder adds to a StandIn document. Each test
 * first puts into the document the template families or types its build uses. Where a view model's
 * own button would open a progress window, the test calls the steps beneath it directly. Row sizes
 * are millimetre figures, while the elements carry them multiplied by Mm.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;
using static Sollanix.ModBIM.CivilModel.AppAddin.Tests.StandIn;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    /// <summary>
    /// Each recognition view model lists what the drawing engine recognised, takes the user's edits to
    /// the list and has the civil model build the elements.
    /// </summary>
    public class RecognitionTests : IClassFixture<InstalledData>
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this static transform is reset before every
        /// one.
        /// </summary>
        public RecognitionTests()
        {
            // The drawing lies where the model does.
            InstanceBuilder._DwgTrans = Transform.Identity;
        }

        [Fact]
        public void Columns_AreBuiltWithTheNameAndSizeEditedInTheList_AtTheirPointsUpToTheNextLevel()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_Columns, "HM-矩形Concrete-Rectangular-Column.rfa", "Width", "Height");
            var viewModel = new ColumnRecognitionViewModel(s.Doc, s.UiApp);
            // One recognised group of two columns: the second stands at x 20, turned a quarter
            // turn.
            viewModel.Init(new[] { new ColumnsParam(new HyRectangle("KZ1", 0, 0, 500 * Mm, 600 * Mm), "KZ1", "矩形柱", 0,
                new[] { new ColumnParam(new XYZ(0, 0, 0), 0, 0, 0, "C30"), new ColumnParam(new XYZ(20, 0, 0), System.Math.PI / 2, 0, 0, "C30") }, "C30") });

            // The two columns share one row, which counts them.
            RecognitionBaseViewModelItem row = viewModel.Items.Single();
            Assert.Equal(2, row.Count);
            row.Name = "KZ2";
            // The edit goes onto the whole row, so both columns get the new name and size.
            row.Size = "400*450";
            viewModel.CreateModeling();

            var columns = s.All<FamilyInstance>();
            Assert.Equal(2, columns.Count);
            Assert.All(columns, c => Assert.Equal("KZ2", c.Symbol.Name));
            // The size text 400*450 lands as Height 400 and Width 450: its first figure goes to
            // Height.
            Assert.Equal(new[] { 450 * Mm, 400 * Mm }, new[] { columns[0].Symbol.LookupParameter("Width").AsDouble(), columns[0].Symbol.LookupParameter("Height").AsDouble() });
            Assert.True(new XYZ(20, 0, 0).IsAlmostEqualTo(((LocationPoint)columns[1].Location).Point));
            Assert.Equal(System.Math.PI / 2, ((LocationPoint)columns[1].Location).Rotation, 6);
            // The top level is s.Up, the level above the one the columns stand on.
            Assert.Equal(s.Up.Id, columns[0].get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId());
        }

        [Fact]
        public void Walls_AreBuiltAsThickAsTheListSays_OfOneNewTypeUpToTheNextLevel()
        {
            var s = new StandIn();
            s.WallType("基本墙", 0.5);
            var viewModel = new WallRecognitionViewModel(s.Doc, s.UiApp);
            // Two connected lines of one recognised wall group, drawn 200 mm thick.
            viewModel.InitData(new[] { new WallsParam(new Curve[] { Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), Line.CreateBound(new XYZ(20, 0, 0), new XYZ(20, 15, 0)) },
                "Q1", "基本墙", 200 * Mm, 0, false, "C30") });

            var row = (WallRecognitionViewModelItem)viewModel.Items.Single();
            // The row shows the recognised thickness in millimetres.
            Assert.Equal(200, row.CoreWidth);
            row.CoreWidth = 240;
            viewModel.CreateModeling();

            var walls = s.All<Wall>();
            Assert.Equal(2, walls.Count);
            Assert.Equal(240 * Mm, walls[0].WallType.Width, 6);
            // The new type's name is the base type name, @ and the thickness in millimetres; both
            // walls share that one type.
            Assert.All(walls, w => Assert.Equal("基本墙@240", w.WallType.Name));
            // The walls' top constraint is the level above.
            Assert.All(walls, w => Assert.Equal(s.Up.Id, w.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()));
        }

        [Fact]
        public void Piles_AreBuiltAsDeepAsTheListSays()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_StructuralFoundation, "HM-圆形EOStructPile.rfa", "Diameter");
            var viewModel = new PileRecognitionViewModel(s.Doc, s.UiApp);
            viewModel.InitShowData(new[] { new PilesParam(new Sphere("ZH1", 0, 0, 800 * Mm), "ZH1", "圆桩", 0,
                new[] { new PileParam(new XYZ(0, 0, 0), 0, 0, "C30"), new PileParam(new XYZ(10, 0, 0), 0, 0, "C30") }, "C30") });

            var row = (PileRecognitionViewModelItem)viewModel.Items.Single();
            // The 800 mm shape shows as the text 800.
            Assert.Equal("800", row.Size);
            row.Depth = 15000;
            // TopMigration is read in metres here: -2 becomes an elevation of -2000 mm, checked
            // below.
            row.TopMigration = -2;
            viewModel.CreateModeling();

            var piles = s.All<FamilyInstance>();
            Assert.Equal(2, piles.Count);
            Assert.Equal(800 * Mm, piles[0].Symbol.LookupParameter("Diameter").AsDouble(), 6);
            Assert.Equal(-2000 * Mm, piles[0].get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble(), 6);
        }

        [Fact]
        public void ColumnsOfASheetedLevel_AreListedAndBuiltUnderTheTypeTheColumnSheetMade()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_Columns, "HM-矩形Concrete-Rectangular-Column.rfa", "Width", "Height");
            // A structural column type already in the document, as the column sheet would have
            // made it, with a 标高范围 value the view model reads.
            FamilySymbol sheeted = s.Symbol(BuiltInCategory.OST_StructuralColumns, "HY_结构柱", "KZ1_500x600");
            sheeted.AddParameter("标高范围", StorageType.String).Set("0~4");
            var viewModel = new ColumnRecognitionByColumnSheetViewModel(s.Doc, s.UiApp);
            // Drawn 600 long and 500 wide: the sheet's 500x600 turned a quarter.
            var rectangle = new HyRectangle("KZ1", 0, 0, 600 * Mm, 500 * Mm);
            var columns = new ColumnsParam(rectangle, "KZ1-1", "矩形柱", 0, new[] { new ColumnParam(new XYZ(0, 0, 0), 0, 0, 0, "C30") }, "C30");
            viewModel.Init(new[] { columns });

            // The row takes its name and size from the sheet type rather than from the drawing's
            // KZ1-1.
            Assert.Equal(new[] { "KZ1_500x600", "500x600" }, new[] { viewModel.Items.Single().Name, viewModel.Items.Single().Size });
            viewModel.CreateModeling();

            // CreateModeling writes back into the ColumnsParam. The column gains the quarter turn,
            // the group takes the sheet type's name, and the rectangle's length and width swap to
            // 500 and 600.
            Assert.Equal(System.Math.PI / 2, columns._ColumnParam[0]._Rotate, 9);
            Assert.Equal("KZ1_500x600", columns._Name);
            Assert.Equal(500 * Mm, rectangle._length, 9);
            Assert.Equal(600 * Mm, rectangle._width, 9);
            // The one column is of the existing sheet type, not a type made from the template.
            Assert.Equal("KZ1_500x600", s.All<FamilyInstance>().Single().Symbol.Name);
        }

        [Fact]
        public void ColumnsOfASheetedLevel_ListedUnderTwoSheetTypes_AreBuiltOnce()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_Columns, "HM-矩形Concrete-Rectangular-Column.rfa", "Width", "Height");
            foreach (string type in new[] { "KZ1_500x600", "KZ1_400x400" })
                s.Symbol(BuiltInCategory.OST_StructuralColumns, "HY_结构柱", type).AddParameter("标高范围", StorageType.String).Set("0~4");
            var viewModel = new ColumnRecognitionByColumnSheetViewModel(s.Doc, s.UiApp);
            viewModel.Init(new[] { new ColumnsParam(new HyRectangle("KZ1", 0, 0, 500 * Mm, 600 * Mm), "KZ1", "矩形柱", 0,
                new[] { new ColumnParam(new XYZ(0, 0, 0), 0, 0, 0, "C30") }, "C30") });
            // The single recognised KZ1 matches both sheet types, so it is listed twice.
            Assert.Equal(2, viewModel.Items.Count);

            viewModel.CreateModeling();

            // Though listed twice, the one column at the origin is placed only once.
            Assert.Single(s.All<FamilyInstance>());
        }

        [Fact]
        public void Beams_AreBuiltOfTheSizeEditedInTheList()
        {
            var s = new StandIn();
            // The beam template sits at a fixed path under the install location; its directory is
            // created in case it is missing.
            string template = FamilyTool.ModBimInstallLocation + InstanceBuilder.beamTemplateRelativePath;
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            // The template's two size parameters go by the names 哴 and 戮, which the checks below
            // read.
            s.Template(BuiltInCategory.OST_StructuralFraming, template, "哴", "戮");
            var viewModel = new BeamRecognitionViewModel(s.Doc, s.UiApp);
            var beams = new BeamsParam(new Curve[] { Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)) }, "KL1", "KL1", new TMPoint(300 * Mm, 600 * Mm), 0,
                new[] { new TMPoint(0, 0) }, new[] { 0.0 });
            // The recognised beams go in through Set under BeamsParamList, then GenViewData builds
            // the rows from them.
            Set(viewModel, "BeamsParamList", new System.Collections.Generic.List<BeamsParam> { beams });
            viewModel.GenViewData();

            var row = viewModel.Items.Single();
            // The row shows the recognised 300 by 600 section as 300x600.
            Assert.Equal("300x600", row.Size);
            // An upper-case X is accepted as the separator; the type name comes back as KL1, a
            // dash and 250*500.
            row.Size = "250X500";
            // The build button's steps beneath its progress window (which needs Windows): load the template, build each row.
            FamilyTool.LoadTemplateFamily(s.Doc, "结构框架", template);
            InstanceBuilder.CreateBeams(s.UiApp, viewModel.GenModelingDataParam().Single());

            FamilySymbol type = s.All<FamilyInstance>().Single().Symbol;
            Assert.Equal("KL1-250*500", type.Name);
            // The first figure of the size goes to 哴 and the second to 戮.
            Assert.Equal(250 * Mm, type.LookupParameter("哴").AsDouble(), 9);
            Assert.Equal(500 * Mm, type.LookupParameter("戮").AsDouble(), 9);
        }

        [Fact]
        public void Beams_NamedBySizeOnly_KeepTheirSizeNamesWhenSpansAreTurnedOffAndOn()
        {
            var s = new StandIn();
            var viewModel = new BeamRecognitionViewModel(s.Doc, s.UiApp) { IsContainSpan = true };
            Set(viewModel, "BeamsParamList", new System.Collections.Generic.List<BeamsParam> { new BeamsParam(new Curve[] { Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)) },
                "KL1-L3", "KL1-L3", new TMPoint(300 * Mm, 600 * Mm), 0, new[] { new TMPoint(0, 0) }, new[] { 0.0 }) });
            viewModel.GenViewData();

            // With OnlyNamedBySize on, turning IsContainSpan off and back on must not bring back
            // the drawing's KL1-L3 name.
            viewModel.OnlyNamedBySize = true;
            viewModel.IsContainSpan = false;
            viewModel.IsContainSpan = true;

            Assert.Equal("300x600", viewModel.Items.Single().Name);
        }

        [Fact]
        public void PileCaps_OfOneLayer_AreBuiltAsTheListSizesThem()
        {
            var s = new StandIn();
            // The pile cap template's name is HM-矩形 joined to the family name from the default
            // settings.
            s.Template(BuiltInCategory.OST_StructuralColumns, "HM-矩形" + Settings._Default.PileCapFamilyName, "Width", "Height");
            var viewModel = new PileCapRecognitionViewModel(s.Doc, s.UiApp);
            var caps = new CapsParam(new HyRectangle("CT1", 0, 0, 1500 * Mm, 1500 * Mm), "CT1", "矩形承台", 0, new[] { new CapParam(new XYZ(10, 0, 0), 0, 0, "C30") }, "C30");
            Set(viewModel, "sourceParams", new[] { caps });
            // The row is added by hand, editable and sized 1200x1000, in place of the drawn 1500
            // by 1500.
            viewModel.Items.Add(new PileCapRecognitionViewModelItem(viewModel.IdGenerator) { Name = "CT1", Size = "1200x1000", SizeCanEdtior = true, CapForType = viewModel.CapForeType });

            viewModel.CreateModeling();

            FamilyInstance cap = s.All<FamilyInstance>().Single();
            Assert.True(new XYZ(10, 0, 0).IsAlmostEqualTo(((LocationPoint)cap.Location).Point));
            // As with columns, the first figure, 1200, goes to Height and the second, 1000, to
            // Width.
            Assert.Equal(1000 * Mm, cap.Symbol.LookupParameter("Width").AsDouble(), 9);
            Assert.Equal(1200 * Mm, cap.Symbol.LookupParameter("Height").AsDouble(), 9);
        }

        [Fact]
        public void DoorsAndWindows_AreHostedInTheOrdinaryWallsOfTheLevel()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_Doors, "单扇门");
            s.Template(BuiltInCategory.OST_Windows, "推拉窗");
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), XYZ.Zero, new XYZ(20, 0, 0));
            // The walls the drawing engine is handed to find the openings on.
            CadRecognitionHelper.FindRelationWallInfo(s.UiApp, out _, out List<double> widths, StructureAPI.DataType.SearchType.SearchNothing);
            // The one ordinary wall of the level is handed over with its 200 mm width.
            Assert.Equal(200 * Mm, widths.Single(), 9);
            var viewModel = new DoorWindowRecognitionViewModel(s.Doc, s.UiApp);
            // The door and window entries differ in name, position and last array, 0 for the door
            // and 1 for the window. The families checked below show which template each went to.
            viewModel.Init(new[]
            {
                new DoorWindowsParam("M1021", "", "", new[] { new XYZ(5, 0, 0) }, new TMPoint(0, 0), 0, false, new[] { 0 }, new[] { 0 }, new[] { 0 }),
                new DoorWindowsParam("C1515", "", "", new[] { new XYZ(12, 0, 0) }, new TMPoint(0, 0), 0, false, new[] { 0 }, new[] { 0 }, new[] { 1 }),
            });

            viewModel.CreateModeling();

            var made = s.All<FamilyInstance>();
            Assert.Equal(new[] { "单扇门:M1021", "推拉窗:C1515" }, made.Select(i => i.Symbol.Family.Name + ":" + i.Symbol.Name));
            // Both openings are hosted in the one wall built above.
            Assert.All(made, i => Assert.Same(wall, i.Host));
            // M1021: 1000 wide, 2100 high.
            Assert.Equal(new[] { 1000.0, 2100 }, new[] { BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_HEIGHT }.Select(p => System.Math.Round(made[0].Symbol.get_Parameter(p).AsDouble() / Mm, 6)));
        }

        [Fact]
        public void AColumnOfTwoSolids_GivesTheDrawingEngineTheBottomOfEach()
        {
            var s = new StandIn();
            FamilySymbol type = s.Symbol(BuiltInCategory.OST_StructuralColumns, "带柱墩柱", "KZ1");
            // A pedestal 2 by 2 and 1 high, then a shaft 1 by 1 and 10 high, both added to one
            // symbol from z 0.
            foreach (var (half, height) in new[] { (1.0, 1.0), (0.5, 10.0) })
            {
                var corners = new[] { new XYZ(-half, -half, 0), new XYZ(half, -half, 0), new XYZ(half, half, 0), new XYZ(-half, half, 0) };
                type.SymbolGeometry.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>
                    { CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList()) }, XYZ.BasisZ, height));
            }
            FamilyInstance column = s.Doc.Create.NewFamilyInstance(XYZ.Zero, type, s.Level, Autodesk.Revit.DB.Structure.StructuralType.Column);

            // One curve array for each of the two solids.
            Assert.Equal(2, CadRecognitionHelper.GetElementCurveArray(column).Count);
        }

        [Fact]
        public void IndependentFoundations_OfOneStep_AreBuiltAsTheListSizesThem()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_StructuralColumns, "HM-矩形Caps", "Width", "Height");
            var viewModel = new IndependentFoundationViewModel(s.Doc, s.UiApp);
            var foundations = new CapsParam(new HyRectangle("DJ1", 0, 0, 2000 * Mm, 2000 * Mm), "DJ1", "矩形独基", 0, new[] { new CapParam(new XYZ(0, 0, 0), 0, 0, "C30") }, "C30");
            Set(viewModel, "sourceParams", new[] { foundations });
            // The row sized 2400x1800 replaces the drawn 2000 by 2000; the first figure, 2400,
            // lands as Height and 1800 as Width.
            viewModel.Items.Add(new IndependentFoundationViewModelItem(viewModel.IdGenerator) { Name = "DJ1", Size = "2400x1800", SizeCanEdtior = true, CapForType = viewModel.CapForeType });

            viewModel.CreateModeling();

            FamilyInstance foundation = s.All<FamilyInstance>().Single();
            Assert.Equal(1800 * Mm, foundation.Symbol.LookupParameter("Width").AsDouble(), 9);
            Assert.Equal(2400 * Mm, foundation.Symbol.LookupParameter("Height").AsDouble(), 9);
        }

        [Fact]
        public void Axes_AreBuiltAsGridsOfTheTypeTheFormOffers_OnePerAxisInItsDirection()
        {
            var s = new StandIn();
            GridType type = s.Doc.AddElement(new GridType(s.Doc) { Name = "6.5mm 编号" });
            // Builds a single-line axis with the given name from (x0, y0) to (x1, y1).
            GridParam Axis(string name, double x0, double y0, double x1, double y1) =>
                new GridParam(new System.Collections.Generic.List<Curve> { Line.CreateBound(new XYZ(x0, y0, 0), new XYZ(x1, y1, 0)) }, name, 1);
            // Axis A runs along X, axis 1 runs up Y, and axis 2 is drawn downward from y 25 to y
            // -5.
            var axes = new[] { Axis("A", 0, 0, 30, 0), Axis("1", 0, -5, 0, 25), Axis("2", 20, 25, 20, -5) };
            var viewModel = new AxisRecognitionViewModel(s.UiApp, axes);

            // The form offers the grid type just added.
            Assert.Same(type, viewModel.SelectAxisType);
            InstanceBuilder.CreateGrids(s.UiApp, new GridsParam(axes, viewModel.SelectAxisType.Name));

            var grids = s.All<Grid>();
            Assert.Equal(new[] { "1", "2", "A" }, grids.Select(g => g.Name).OrderBy(n => n));
            Assert.All(grids, g => Assert.Equal(type.Id, g.GetTypeId()));
            Line two = (Line)grids.Single(g => g.Name == "2").Curve;
            // Grid 2 keeps its drawn direction: its start at y 25 lies above its end at y -5.
            Assert.True(two.GetEndPoint(0).Y > two.GetEndPoint(1).Y);
        }
    }
}
