using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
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
            s.Symbol(BuiltInCategory.OST_GenericModel, "构造柱", "默认", "height");
            var viewModel = new StructuralColumnAutoCreaterViewModel(s.Doc, s.UiApp);
            Set(viewModel, "Walls", WallsWithAWideOpening(s));

            viewModel.ArrangementModeling();

            Assert.Equal(6, s.All<FamilyInstance>().Count(c => c.Symbol.FamilyName == "构造柱"));
            Assert.Empty(StructuralColumnAutoCreaterViewModel.error);
        }

        [Fact]
        public void WallsLeftWithoutConstructionalColumns_AreReportedByTheModelCheck()
        {
            var s = new StandIn();
            List<Wall> walls = WallsWithAWideOpening(s);
            var viewModel = new StructuralColumnAutoCreaterViewModel(s.Doc, s.UiApp);
            Set(viewModel, "Walls", walls);
            viewModel.ArrangementModeling();
            AppAddin.uiApplication = s.UiApp;
            var check = new ConstructionalColumnCreatorDetection();

            check.InitCheck(s.Doc);
            check.ExecuteElementCheck(s.Doc, walls[0]);

            Assert.Equal(walls.Select(w => w.Id), ((List<ElementId>)typeof(ConstructionalColumnCreatorDetection)
                .GetField("m_ClashingDucts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(check)));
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

            Assert.Equal(7, WallTool.GetHoleHeight(s.All<Opening>().Single(), out double bottom, out double top));
            Assert.Equal(new[] { 0.0, 7.0 }, new[] { bottom, top });
        }

        [Fact]
        public void RingBeams_AreArrangedWithTheTypesAndRulesOfTheForm()
        {
            var s = new StandIn();
            var viewModel = new RingBeamViewModel(s.Doc, s.UiApp);
            viewModel.RingBeamItems.First().RingBeamHeigh = 240;
            viewModel.IsSelectWallTop = true;
            viewModel.WallTopHeigh = 300;
            Set(viewModel, "Walls", WallsWithAWideOpening(s));

            viewModel.ArrangementModeling();

            RingBeamSettingData settings = RingBeamSettingData.Instance();
            Assert.Equal(240, settings.RingBeamTypeItems.First().RingBeamHeigh);
            Assert.True(settings.IsSelectWallTop);
            Assert.Equal(300, settings.WallTopHeigh);
        }

        [Fact]
        public void SiteAndDecorationComponents_OfferTheArchitecturalFamiliesAndTheirPlacements()
        {
            var s = new StandIn();
            s.Symbol(BuiltInCategory.OST_StructuralFoundation, "树池", "默认");
            var viewModel = new ComponentArrangementViewModel(EnumForm.SiteComponentCommand, SupportCategoryInfo._supportCategorys[0]._uiName, s.Doc, s.UiApp);

            Assert.Equal("建筑专业", viewModel.SelectCategroyStr);
            Assert.Equal(new[] { "树池" }, viewModel.FamilyStrList);
            Assert.Contains("楼板侧上表面", viewModel.FzTypeStrList);
        }

        [Fact]
        public void FloorsByRectangleSelect_AreMadeOfTheTypeAndThicknessTheFormShows()
        {
            var s = new StandIn();
            foreach (var thickness in new[] { 120, 150 })
            {
                FloorType type = s.Doc.AddElement(new FloorType(s.Doc) { Name = "现浇板" + thickness });
                type.get_Parameter(BuiltInParameter.STRUCTURAL_FLOOR_CORE_THICKNESS).Set(thickness * Mm);
                type.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).Set(thickness * Mm);
            }
            WallType wallType = s.WallType("砖墙200", 200 * Mm);
            var walls = new List<Element>
            {
                s.Wall(wallType, new XYZ(0, 0, 0), new XYZ(20, 0, 0)), s.Wall(wallType, new XYZ(20, 0, 0), new XYZ(20, 20, 0)),
                s.Wall(wallType, new XYZ(20, 20, 0), new XYZ(0, 20, 0)), s.Wall(wallType, new XYZ(0, 20, 0), new XYZ(0, 0, 0)),
            };
            // The form opens on the type the last run made.
            var form = new CreateFloorSettingViewModel(s.Doc, "现浇板150", 0, true) { OnlyBeam = false };
            Assert.Equal(150, form.CoreThickness);

            var creator = new AutoCreateFloor(s.UiApp);
            creator.SetCreateParam(((FloorType)form.FloorType).Name, form.Offset, form.CoreThickness, form.IsConstructional, form.OnlyBeam);
            Assert.Equal(1, creator.CreateFloorsByRectangleSelect(ref walls, out string made));
            Assert.Equal("现浇板150", made);
        }
    }
}
