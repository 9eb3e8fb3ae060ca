/*
 * Drives the arrangement view models and helpers of the civil add-in against a StandIn document,
 * then checks the elements, selections and saved settings they leave behind. Most tests build a
 * document and add family symbols or wall types through StandIn. They then hand walls or choices
 * to a view model and call its arrangement step, reaching private members by reflection or through
 * Set. Some state outlives a test: the static error list of StructuralColumnAutoCreaterViewModel,
 * AppAddin.uiApplication and the settings objects returned by Instance(). That is why two tests
 * reset the error list and the sleeve test puts its setting back.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.ModBIM.CivilModel.AppAddin.Detection;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;
using static Sollanix.ModBIM.CivilModel.AppAddin.Tests.StandIn;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    /// <summary>The view models that arrange on the walls the user picked, or on all walls.</summary>
    public class ArrangementTests : IClassFixture<InstalledData>
    {
        /// <summary>
        /// Builds an L of two walls of the 200 mm type meeting at the origin, one 30 long along X
        /// and one 10 long along Y. The first wall gets an opening from x 20 to 28 and z 0 to 7.
        /// The column, hole and ring beam tests read their expected values off these figures.
        /// </summary>
        private static List<Wall> WallsWithAWideOpening(StandIn s)
        {
            WallType type = s.WallType("砖墙200", 200 * Mm);
            var walls = new List<Wall> { s.Wall(type, new XYZ(0, 0, 0), new XYZ(30, 0, 0)), s.Wall(type, new XYZ(0, 0, 0), new XYZ(0, 10, 0)) };
            s.Doc.Create.NewOpening(walls[0], new XYZ(20, 0, 0), new XYZ(28, 0, 7));
            return walls;
        }

        [Fact]
        public void ConstructionalColumns_StandAtTheWallEndsCornersSpansAndOpenings()
        {
            var s = new StandIn();
            // The column family is put in place first; the next test leaves it out to see the
            // walls reported instead.
            s.Symbol(BuiltInCategory.OST_GenericModel, "构造柱", "默认", "height");
            var viewModel = new StructuralColumnAutoCreaterViewModel(s.Doc, s.UiApp);
            Set(viewModel, "Walls", WallsWithAWideOpening(s));

            viewModel.ArrangementModeling();

            List<FamilyInstance> columns = s.All<FamilyInstance>().Where(c => c.Symbol.FamilyName == "构造柱").ToList();
            Assert.Equal(6, columns.Count);
            Assert.Empty(StructuralColumnAutoCreaterViewModel.error);
            // Half the 200 mm wall thickness, the amount each column beside the opening stands
            // back from its edge.
            double half = 100 * Mm;
            // Trace of the six x values: the shared corner at the origin gives one column, not
            // two, and the far end of the Y wall at (0, 10) also has x 0. 15 is halfway along the
            // 30-long wall. 20 - half and 28 + half sit just outside the opening's edges, and 30
            // is the X wall's far end.
            Assert.Equal(new[] { 0, 0, 15, 20 - half, 28 + half, 30 }.Select(x => System.Math.Round(x, 6)), columns.Select(c => System.Math.Round(((LocationPoint)c.Location).Point.X, 6)).OrderBy(x => x));
            // Each column's length runs along its wall.
            Assert.Equal(System.Math.PI / 2, ((LocationPoint)columns.Single(c => ((LocationPoint)c.Location).Point.IsAlmostEqualTo(new XYZ(0, 10, 0))).Location).Rotation, 6);
            // The type name carries 200, the wall thickness, and 3048, which is 10 feet in
            // millimetres, matching the height of 10 checked next.
            Assert.All(columns, c => Assert.Equal("构造柱_200x200x3048", c.Symbol.Name));
            Assert.Equal(10, columns[0].Symbol.LookupParameter("height").AsDouble(), 6);
            // A second run finds the columns in place.
            viewModel.ArrangementModeling();
            // Still six, so the second run adds no duplicates on top of the columns already
            // standing.
            Assert.Equal(6, s.All<FamilyInstance>().Count(c => c.Symbol.FamilyName == "构造柱"));
            // error is static, so it is emptied here to keep this test's result out of the other
            // tests.
            StructuralColumnAutoCreaterViewModel.error = new List<Element>();
        }

        [Fact]
        public void WallsLeftWithoutConstructionalColumns_AreReportedByTheModelCheck()
        {
            var s = new StandIn();
            List<Wall> walls = WallsWithAWideOpening(s);
            var viewModel = new StructuralColumnAutoCreaterViewModel(s.Doc, s.UiApp);
            Set(viewModel, "Walls", walls);
            viewModel.ArrangementModeling();
            // Without the family no column stands, and the walls are left selected.
            Assert.Empty(s.All<FamilyInstance>());
            // With no column family the run places nothing and selects every wall it was given, in
            // the same order.
            Assert.Equal(walls.Select(w => w.Id), s.UiApp.ActiveUIDocument.Selection.GetElementIds());
            // The field is static, so this assignment stays in force after the test.
            AppAddin.uiApplication = s.UiApp;
            var check = new ConstructionalColumnCreatorDetection();

            check.InitCheck(s.Doc);
            check.ExecuteElementCheck(s.Doc, walls[0]);

            // Only walls[0] goes through ExecuteElementCheck, yet both walls' ids are expected in
            // the private m_ClashingDucts list, which is read by reflection.
            Assert.Equal(walls.Select(w => w.Id), ((List<ElementId>)typeof(ConstructionalColumnCreatorDetection)
                .GetField("m_ClashingDucts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(check)));
            // Empties the static error list again, as the column test does.
            StructuralColumnAutoCreaterViewModel.error = new List<Element>();
        }

        /// <summary>
        /// The lintel creator takes each Opening of a wall as a hole by its top (LintelCreator.Process itself begins by
        /// opening the progress window, which doesn't open under Mono).
        /// </summary>
        [Fact]
        public void AnOpeningInAWall_IsAHoleUpToTheTopOfItsRectangle()
        {
            var s = new StandIn();
            WallsWithAWideOpening(s);

            // The opening from WallsWithAWideOpening spans z 0 to 7, so bottom comes out 0, top 7
            // and the returned height 7.
            Assert.Equal(7, WallTool.GetHoleHeight(s.All<Opening>().Single(), out double bottom, out double top));
            Assert.Equal(new[] { 0.0, 7.0 }, new[] { bottom, top });
        }

        [Fact]
        public void RingBeams_AreArrangedWithTheTypesAndRulesOfTheForm()
        {
            var s = new StandIn();
            var viewModel = new RingBeamViewModel(s.Doc, s.UiApp);
            // Edits the form as a user would: a 240 beam height on the first type, and the
            // wall-top option on with 300.
            viewModel.RingBeamItems.First().RingBeamHeigh = 240;
            viewModel.IsSelectWallTop = true;
            viewModel.WallTopHeigh = 300;
            Set(viewModel, "Walls", WallsWithAWideOpening(s));

            viewModel.ArrangementModeling();

            // The checks read the shared RingBeamSettingData rather than the beams, so they prove
            // the arrangement saved the form's values; those values stay in the instance
            // afterwards.
            RingBeamSettingData settings = RingBeamSettingData.Instance();
            Assert.Equal(240, settings.RingBeamTypeItems.First().RingBeamHeigh);
            Assert.True(settings.IsSelectWallTop);
            Assert.Equal(300, settings.WallTopHeigh);
        }

        [Fact]
        public void PipeSleeves_TakeTheNextSizesOfTheInstalledTable_UpToItsLast()
        {
            // The sizes the sleeve builder takes for pipes under 300 (its run needs the Windows progress window), by each
            // choice the settings window offers, saved as its OK button saves it.
            ReservedHoleSettingData settings = ReservedHoleSettingData.Instance();
            var viewModel = new ReservedHoleViewModel(new StandIn().UiApp);
            // Each choice is applied in turn and saved, then pipes of 219 and 273 are looked up,
            // giving one pair of hole sizes per choice.
            var sizes = viewModel.Less300SizeTypeList.Select(choice =>
            {
                viewModel.Less300SizeType = choice;
                // SaveData is private and takes no arguments, hence reflection with a null
                // argument array.
                typeof(ReservedHoleViewModel).GetMethod("SaveData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(viewModel, null);
                return new[] { settings.FindHoleOuterDiameterByPipeDiameter(219), settings.FindHoleOuterDiameterByPipeDiameter(273) };
            }).ToList();
            // The loop leaves the shared settings on the last choice, so the setting is put back
            // to Next Size for later tests.
            settings.Less300SizeType = "Next Size";

            // Exactly two choices are expected. The first maps 219 to 273 and 273 to 325; the
            // second maps 219 to 325 but leaves 273 at 273.
            Assert.Equal(new[] { new[] { 273.0, 325 }, new[] { 325.0, 273 } }, sizes);
        }

        [Fact]
        public void Lintels_OverhangTheirWindowsBothSides()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(30, 0, 0));
            Curve wallCurve = ((LocationCurve)wall.Location).Curve;
            var windows = new List<Element>();
            // One creator serves both windows; the windows list grows each pass and is handed to
            // every call.
            var creator = new LintelCreator(s.UiApp, LintelSettingData.Instance(), new List<Element> { wall });
            // 900 and 2400 mm windows, 7 ft high; their lintels are 120 and 240 mm deep.
            foreach (var (width, x, depth) in new[] { (900 * Mm, 5.0, 120), (2400 * Mm, 15.0, 240) })
            {
                FamilySymbol type = s.Symbol(BuiltInCategory.OST_Windows, "窗", "C" + x);
                // The window footprint is width by 0.6, centred on the insertion point. Extruded 7
                // up, it gives the window its 7-foot height.
                var corners = new[] { new XYZ(-width / 2, -0.3, 0), new XYZ(width / 2, -0.3, 0), new XYZ(width / 2, 0.3, 0), new XYZ(-width / 2, 0.3, 0) };
                type.SymbolGeometry.Add(GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>
                    { CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList()) }, XYZ.BasisZ, 7));
                // Hosting the instance in the wall at (x, 0, 0) places each window's middle at x 5
                // and x 15.
                windows.Add(s.Doc.Create.NewFamilyInstance(new XYZ(x, 0, 0), type, wall, s.Level, StructuralType.NonStructural));
                // The lintel line is set at the window top, 7, raised by the lintel depth
                // converted with Mm.
                double z = 7 + depth * Mm;
                Curve lintel = null;
                XYZ middle = null;

                // The line passed in runs exactly across the window, from x - width / 2 to x +
                // width / 2. 250 mm is passed as the amount to add; lintel and middle come back
                // through ref.
                Assert.True(creator.CreateLintelLoction(wallCurve, wallCurve.GetEndPoint(0), wallCurve.GetEndPoint(1), new XYZ(x - width / 2, 0, z), new XYZ(x + width / 2, 0, z),
                    250 * Mm, ref lintel, ref middle, depth, windows));

                // Each end gains 250 mm, so the 900 mm window gives a 1400 mm lintel and the 2400
                // mm window a 2900 mm one.
                Assert.Equal(width + 500 * Mm, lintel.Length, 9);
            }
        }

        [Fact]
        public void SiteAndDecorationComponents_OfferTheArchitecturalFamiliesAndTheirPlacements()
        {
            var s = new StandIn();
            // The family is of the structural foundation category, yet the site command is
            // expected to list it.
            s.Symbol(BuiltInCategory.OST_StructuralFoundation, "树池", "默认");
            var viewModel = new ComponentArrangementViewModel(EnumForm.SiteComponentCommand, SupportCategoryInfo._supportCategorys[0]._uiName, s.Doc, s.UiApp);

            // The category text shown comes from the first supported category passed to the
            // constructor.
            Assert.Equal("建筑专业", viewModel.SelectCategroyStr);
            Assert.Equal(new[] { "树池" }, viewModel.FamilyStrList);
            Assert.Contains("楼板侧上表面", viewModel.FzTypeStrList);
        }

        [Fact]
        public void SiteComponents_OfAnotherFamilyChosen_AreOfItsTypeOfTheSameName()
        {
            var s = new StandIn();
            s.Symbol(BuiltInCategory.OST_StructuralFoundation, "树池", "默认");
            FamilySymbol other = s.Symbol(BuiltInCategory.OST_StructuralFoundation, "花坛", "默认");
            var viewModel = new ComponentArrangementViewModel(EnumForm.SiteComponentCommand, SupportCategoryInfo._supportCategorys[0]._uiName, s.Doc, s.UiApp);

            viewModel.SelectFamilyStr = "花坛";

            // Both families have a type named 默认, so switching family keeps the type name but
            // swaps SelectFamilySymbol to the other family's symbol.
            Assert.Equal("默认", viewModel.SelectTypeStr);
            Assert.Same(other, viewModel.SelectFamilySymbol);
        }

        [Fact]
        public void SiteComponents_AFamilyLoadedIntoAnEmptyList_EnablesPlacement()
        {
            var s = new StandIn();
            // Nothing is added to s before the view model opens, so it starts with no family to
            // place.
            var viewModel = new ComponentArrangementViewModel(EnumForm.SiteComponentCommand, SupportCategoryInfo._supportCategorys[0]._uiName, s.Doc, s.UiApp);
            var raised = new List<string>();
            viewModel.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            // A family document of the structural foundation category, saved to a temporary .rfa
            // path that LoadAndCheckFamily is then given.
            var family = new Document { IsFamilyDocument = true, Title = "树池.rfa" };
            family.OwnerFamily.FamilyCategory = Category.GetCategory(family, BuiltInCategory.OST_StructuralFoundation);
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "树池.rfa");
            // The file is first written empty, then overwritten by SaveAs, which is told it may
            // overwrite.
            System.IO.File.WriteAllText(path, "");
            family.SaveAs(path, new SaveAsOptions { OverwriteExistingFile = true });

            // LoadAndCheckFamily is private, so it is reached by reflection with the path as its
            // one argument.
            typeof(ComponentArrangementViewModel).GetMethod("LoadAndCheckFamily", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(viewModel, new object[] { path });

            Assert.True(viewModel.ArrangementIsEnable);
            // raised collects every property name notified, so this shows the change to
            // ArrangementIsEnable was announced as well as made.
            Assert.Contains("ArrangementIsEnable", raised);
        }

        [Fact]
        public void SiteComponents_OfARoofHostedFamily_OpenWithNoPlacementToOffer()
        {
            var s = new StandIn();
            FamilySymbol type = s.Symbol(BuiltInCategory.OST_StructuralFoundation, "屋面基础", "默认");
            // FamilyPlacementType is set by reflection to make the family one-level-based hosted.
            typeof(Family).GetProperty("FamilyPlacementType").SetValue(type.Family, FamilyPlacementType.OneLevelBasedHosted);
            type.Family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR).Set(4);

            var viewModel = new ComponentArrangementViewModel(EnumForm.SiteComponentCommand, SupportCategoryInfo._supportCategorys[0]._uiName, s.Doc, s.UiApp);

            // The family is still chosen, but no placement is offered and the placement selection
            // is an empty string rather than null.
            Assert.Same(type, viewModel.SelectFamilySymbol);
            Assert.Empty(viewModel.FzTypeStrList);
            Assert.Equal("", viewModel.SelectFzTypeStr);
        }

        [Fact]
        public void FloorsByRectangleSelect_FillTheLoopTheWallsClose_OfTheTypeAndThicknessTheFormShows()
        {
            var s = new StandIn();
            foreach (var thickness in new[] { 120, 150 })
            {
                // Two cast-in-place types of 120 and 150 are made.
                FloorType type = s.Doc.AddElement(new FloorType(s.Doc) { Name = "现浇板" + thickness });
                type.get_Parameter(BuiltInParameter.STRUCTURAL_FLOOR_CORE_THICKNESS).Set(thickness * Mm);
                type.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).Set(thickness * Mm);
                // Core thickness, default thickness and the single structural layer all hold the
                // same value, so each way of reading the type's thickness agrees.
                type.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(new List<CompoundStructureLayer>
                {
                    new CompoundStructureLayer(thickness * Mm, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId)
                }));
            }
            WallType wallType = s.WallType("砖墙200", 200 * Mm);
            // Four walls close a 20 by 20 loop, each starting where the last ends.
            var walls = new List<Element>
            {
                s.Wall(wallType, new XYZ(0, 0, 0), new XYZ(20, 0, 0)), s.Wall(wallType, new XYZ(20, 0, 0), new XYZ(20, 20, 0)),
                s.Wall(wallType, new XYZ(20, 20, 0), new XYZ(0, 20, 0)), s.Wall(wallType, new XYZ(0, 20, 0), new XYZ(0, 0, 0)),
            };
            // The form opens on the type the last run made.
            var form = new CreateFloorSettingViewModel(s.Doc, "现浇板150", 0, true) { OnlyBeam = false };
            // The form reads the thickness off the named type, so 150 shows without being set.
            Assert.Equal(150, form.CoreThickness);

            var creator = new AutoCreateFloor(s.UiApp);
            creator.SetCreateParam(((FloorType)form.FloorType).Name, form.Offset, form.CoreThickness, form.IsConstructional, form.OnlyBeam);
            // walls goes by ref, so the creator may replace the list; the second call below gets
            // whatever this one leaves there.
            Assert.Equal(1, creator.CreateFloorsByRectangleSelect(ref walls, out string made));
            Assert.Equal("现浇板150", made);
            BoundingBoxXYZ box = s.All<Floor>().Single().get_BoundingBox(null);
            // Only x and y are compared, to 0.01: the floor's footprint spans the walls' 0 to 20
            // square.
            Assert.True(new XYZ(0, 0, 0).IsAlmostEqualTo(new XYZ(box.Min.X, box.Min.Y, 0), 0.01));
            Assert.True(new XYZ(20, 20, 0).IsAlmostEqualTo(new XYZ(box.Max.X, box.Max.Y, 0), 0.01));

            // A thickness the type lacks makes a type of it, named after the thickness.
            form.CoreThickness = 180;
            // Together with the 180 thickness set above, an offset of 100 mm, checked on the new
            // floor below.
            form.Offset = 100;
            creator.SetCreateParam(((FloorType)form.FloorType).Name, form.Offset, form.CoreThickness, form.IsConstructional, form.OnlyBeam);
            Assert.Equal(1, creator.CreateFloorsByRectangleSelect(ref walls, out made));
            // The new type's name is the type in use, 现浇板150, with mm, 180 and mm appended.
            Assert.Equal("现浇板150mm180mm", made);
            // Single with a name filter: the first floor remains, and this one is told apart from
            // it by its new type.
            Floor thick = s.All<Floor>().Single(f => f.FloorType.Name == made);
            // The new type's core, read through FamilyTool, holds the 180 mm asked for.
            Assert.Equal(180 * Mm, Sollanix.ModBIM.CivilModel.Utils.FamilyTool.GetCoreWidth(thick.FloorType), 6);
            Assert.Equal(100 * Mm, thick.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble(), 6);
            Assert.Equal(1, thick.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).AsInteger());
        }
    }
}
