using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.Listener;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class RecognitionTests
    {
        private static XYZ Mm(double x, double y, double z = 0) => new XYZ(MathTool.mmToRevit(x), MathTool.mmToRevit(y), MathTool.mmToRevit(z));

        [Fact]
        public void APickOnTheLinkedDrawing_PassesTheListenersSelection_AndRecordsTheDrawing()
        {
            var s = new StandIn();
            string file = Path.Combine(Path.GetTempPath(), "喷淋平面.dwg");
            s.Doc.Link(file, new DWGImportOptions(), s.Doc.ActiveView, out ElementId id);
            var drawing = (ImportInstance)s.Doc.GetElement(id);
            var line = Line.CreateBound(Mm(0, 0), Mm(3000, 0));
            drawing.DrawingGeometry.Add(line);
            drawing.get_Geometry(new Options());
            // The user's pick of a point on one of the drawing's lines.
            s.UiApp.ActiveUIDocument.Selection.PresetReferences.Add(line.Reference);

            CadRecognitionHelper.SelectCadLines("", s.UiApp);

            Assert.Same(drawing, InstanceBuilder._DwgImportInstance);
            Assert.Equal(file, InstanceBuilder._DwgFullPath);
        }

        [Fact]
        public void SprayListener_ReadsThePickedPumpPoints_AndGoesOnToItsResultWindow()
        {
            Settings.Use<SprayTransConfig>("MEP模型改移-喷淋/Config/ConfigData.xml");
            var s = new StandIn();
            InstanceBuilder._DwgFullPath = Path.GetTempFileName();
            var listener = new SpraySystemListener(s.UiApp, StepEnum.ShowForm) { SystemSettingViewModel = new SpraySystemSettingViewModel(s.Doc, s.UiApp) };
            s.UiApp.ActiveUIDocument.Selection.PresetPoints.Add(Mm(1000, 2000));
            var shown = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(shown);
            try
            {
                listener.Step = StepEnum.PickPoint;
                s.UiApp.RaiseIdling();
                listener.Step = StepEnum.ShowForm;
                s.UiApp.RaiseIdling();
            }
            finally
            {
                Console.SetError(error);
                File.Delete(InstanceBuilder._DwgFullPath);
            }

            // All it reports is that its result window, WPF's, can't open here.
            string window = Record.Exception(() => new CadRecognitionForm("消防喷淋系统-识别结果集", s.Doc, s.UiApp)).Message;
            Assert.Equal("[MessageBox] : " + window, shown.ToString().Trim());
        }

        [Fact]
        public void AxisRecognition_MakesTheDrawingAxesGridsOfTheChosenType_SpanningTheLevels()
        {
            var s = new StandIn();
            s.Doc.AddElement(new GridType(s.Doc) { Name = "轴网" });
            var axes = new[]
            {
                new GridParam(new List<Curve> { Line.CreateBound(Mm(0, 0), Mm(0, 6000)) }, "1", 0),
                new GridParam(new List<Curve> { Line.CreateBound(Mm(4000, 0), Mm(4000, 6000)) }, "2", 0),
                new GridParam(new List<Curve> { Line.CreateBound(Mm(-500, 0), Mm(4500, 0)) }, "A", 0),
                new GridParam(new List<Curve> { Arc.Create(Mm(0, 0), MathTool.mmToRevit(8000), 0, 1, XYZ.BasisX, XYZ.BasisY) }, "1/A", 0),
            };
            InstanceBuilder._DwgTrans = Transform.CreateTranslation(Mm(1000, 0, 50));

            var vm = new AxisRecognitionViewModel(s.UiApp, axes);
            // What 识别 does once its window has the chosen type.
            Assert.Equal(1, InstanceBuilder.CreateGrids(s.UiApp, new GridsParam(axes, vm.SelectAxisType.Name)));

            Grid[] grids = s.All<Grid>().Where(g => !g.IsCurved).ToArray();
            Assert.Equal(new[] { "1", "2", "A" }, grids.Select(g => g.Name).OrderBy(n => n));
            Assert.True(((Line)grids.Single(g => g.Name == "1").Curve).GetEndPoint(0).IsAlmostEqualTo(Mm(1000, 6000, -200), 1e-6));
            // The two parallel grids are dimensioned at both ends in the plan view; the single one is not.
            Assert.Equal(2, s.All<Dimension>().Length);
            Assert.Equal("1/A", Assert.Single(s.All<MultiSegmentGrid>()).Name);
            Assert.Equal(0, InstanceBuilder.CreateGrids(s.UiApp, new GridsParam(axes, "其他")));
        }
    
        // The rows of a recognition window start from the project's types that these lists offer;
        // the builder (007) finds each type by the name a row hands it.

        /// <summary>Counts the steps a job reports.</summary>
        private class Steps : IProgress<int>
        {
            public int Count;
            public void Report(int value) => Count += value;
        }

        private static Line LineOf(Element run) => (Line)((LocationCurve)run.Location).Curve;

        /// <summary>
        /// Runs 生成 with no progress window open: a failed run closes the window it opened, and the stand-in
        /// window can't be closed under Mono. The stand-in is put back afterwards.
        /// </summary>
        private static bool Generate(Func<bool> createModeling)
        {
            ProgressWindow window = ThreadingProgressHelper.ThreadingProgressWindow;
            ThreadingProgressHelper.ThreadingProgressWindow = null;
            try
            {
                return createModeling();
            }
            finally
            {
                ThreadingProgressHelper.ThreadingProgressWindow = window;
            }
        }

        [Fact]
        public void PipeLineRecognition_OffersTheProjectsSystemAndPipeTypes_ThatBuildPipesAtTheirSizesOrTheSystemSizeJoinedAtTheirTee()
        {
            Settings.Fresh<PipeLineTransConfig>();
            var s = new StandIn().WithPipes();
            var vm = new PipeLineRecognitionViewModel(s.Doc, s.UiApp);

            Assert.Equal(new[] { "消防喷淋系统" }, vm.FamilyTypeList);
            Assert.Equal(new[] { "MEP_卫浴设施常规" }, vm.PipeLineTypeList);
            // The builder joins three pipes only with a fitting family made as a tee.
            s.All<FamilySymbol>().Single(f => f.FamilyName == "三通").Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).Set((int)PartType.Tee);
            var system = new PipeSystem("J-1", vm.FamilyTypeList[0], vm.PipeLineTypeList[0], 65, 3200, new[]
            {
                new PipeInstanceParam(Mm(0, 0), Mm(3000, 0), 100, 1),
                new PipeInstanceParam(Mm(3000, 0), Mm(6000, 0), 0, 2),
                new PipeInstanceParam(Mm(3000, 0), Mm(3000, 2000), 50, 3),
            }, new List<List<int>> { new List<int> { 1, 2, 3 } });
            Assert.Equal(4, InstanceBuilder.JdCreatePipeSystem(s.Doc, system, 0, new Steps()));

            Assert.Equal(new[] { 50.0, 65, 100 }, s.All<Pipe>().Select(p => Math.Round(MathTool.RevitTomm(p.Diameter))).OrderBy(d => d));
            Assert.All(s.All<Pipe>(), p => Assert.Equal(MathTool.mmToRevit(3200), p.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), 6));
            Assert.Equal("三通", Assert.Single(s.All<FamilyInstance>()).Symbol.FamilyName);
        }

        [Fact]
        public void AirDuctAndBridgeFrameRecognition_OfferTheProjectsDuctAndTrayTypes_ThatBuildThemAtTheirSizesJoinedAtTheirCorners()
        {
            Settings.Use<DuctTransConfig>("MEP模型改移-风管/Config/ConfigData.xml");
            Settings.Use<CableTransConfig>("MEP模型改移-桥架/Config/ConfigData.xml");
            var s = new StandIn();
            var duct = s.Doc.AddElement(new DuctType(s.Doc) { Name = "镀锌钢板", Shape = ConnectorProfileType.Rectangular, Category = Category.GetCategory(s.Doc, BuiltInCategory.OST_DuctCurves) });
            duct.Category.Name = "管道类型";
            duct.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).Set("矩形风管");
            duct.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Elbows, new RoutingPreferenceRule(s.Symbol(BuiltInCategory.OST_PipeFitting, "风管弯头", "标准").Id, ""));
            s.Doc.AddElement(new MechanicalSystemType(s.Doc) { Name = "送风" }).get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).Set("风系统类型");
            var tray = s.Doc.AddElement(new CableTrayType(s.Doc) { Name = "梯级式", Category = Category.GetCategory(s.Doc, BuiltInCategory.OST_CableTray) });
            tray.Category.Name = "线缆桥架类型";
            tray.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).Set("带配件的电缆桥架");
            tray.Elbow = s.Symbol(BuiltInCategory.OST_PipeFitting, "水平弯通", "标准");

            var ducts = new AirDuctRecogntionViewModel(s.Doc, s.UiApp);
            var trays = new BridgeFrameRecogntionViewModel(s.Doc, s.UiApp);

            Assert.Equal(new[] { "送风" }, ducts.FamilyTypeList);
            Assert.Equal(new[] { "矩形风管-镀锌钢板" }, ducts.AirDuctTypeList);
            Assert.Equal(new[] { "带配件的电缆桥架-梯级式" }, trays.BridgeFrameTypeList);
            // A corner of two runs, the second without a height, and a run too short to build.
            var run = new[]
            {
                new InstanceParam(Mm(0, 0), Mm(3000, 0), 630, 320, 0, 1),
                new InstanceParam(Mm(3000, 0), Mm(3000, 2000), 630, 0.05, 0, 2),
                new InstanceParam(Mm(0, 500), Mm(0, 500.01), 400, 200, 0, 3),
            };
            var trayRun = new[] { new InstanceParam(Mm(0, 0), Mm(3000, 0), 300, 100, 0, 1), new InstanceParam(Mm(3000, 0), Mm(3000, 2000), 300, 100, 0, 2) };
            var corner = new List<List<int>> { new List<int> { 1, 2 } };
            // A system the drawing gave, its row as the window shows it (bottom alignment, as configured).
            var system = new DuctSystem("SF-1", "", "", 0, run, corner, 1);
            typeof(AirDuctRecogntionViewModel).GetField("sourceParams", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ducts, new[] { system });
            ducts.Items.Add(new AirDuctRecogntionViewModelItem(ducts.IdGenerator) { SelectFamilyType = "送风", SelectPipeLineType = "矩形风管-镀锌钢板", BottomOffset = 2800, Offset = 2900, TopOffset = 3000 });
            // 生成 puts the rows into the systems; its progress window is WPF's and can't open here, so the run fails
            // and says so, and the builder is called here.
            Assert.False(Generate(ducts.CreateModeling));
            var steps = new Steps();
            Assert.Equal(3, InstanceBuilder.JdCreateDuctSystem(s.Doc, system, steps));
            Assert.Equal(3, InstanceBuilder.JdCreateCableTraySystem(s.Doc, new CableTraySystem("QJ-1", trays.BridgeFrameTypeList[0], 2600, trayRun, corner, 1), new Steps()));

            Duct[] built = s.All<Duct>().OrderBy(d => LineOf(d).Length).ToArray();
            Assert.Equal(2, built.Length);
            Assert.Equal(MathTool.mmToRevit(630), built[1].Width, 6);
            Assert.Equal(MathTool.mmToRevit(320), built[1].Height, 6);
            Assert.Equal(MathTool.mmToRevit(2800), built[1].get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), 6);
            // Bottom alignment: the offset is the bottom of the duct, so its centre line rises by half its height.
            Assert.Equal(MathTool.mmToRevit(160), LineOf(built[1]).GetEndPoint(0).Z, 6);
            Assert.Equal(4, steps.Count);
            CableTray[] laid = s.All<CableTray>();
            Assert.Equal(2, laid.Length);
            Assert.All(laid, t => Assert.Equal(MathTool.mmToRevit(300), t.Width, 6));
            Assert.Equal(MathTool.mmToRevit(2600), laid[0].get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble(), 6);
            Assert.Equal(new[] { "水平弯通", "风管弯头" }, s.All<FamilyInstance>().Select(f => f.Symbol.FamilyName).OrderBy(n => n));
            // A type name the project lacks builds nothing.
            Assert.Equal(0, InstanceBuilder.JdCreateDuctSystem(s.Doc, new DuctSystem("SF-2", "送风", "镀锌钢板", 0, run, corner, 1), steps));
            Assert.Equal(0, InstanceBuilder.JdCreateCableTraySystem(s.Doc, new CableTraySystem("QJ-2", "梯级式", 0, trayRun, corner, 1), steps));
            // Top alignment chosen in the window: the offset is the top of the duct, its centre line half its height below.
            ducts.Alignment = "顶部对齐";
            Assert.False(Generate(ducts.CreateModeling));
            InstanceBuilder.JdCreateDuctSystem(s.Doc, system, new Steps());
            Assert.Equal(-MathTool.mmToRevit(160), LineOf(s.All<Duct>().Except(built).OrderBy(d => LineOf(d).Length).Last()).GetEndPoint(0).Z, 6);
        }

        [Fact]
        public void DefaultWidths_AfterEveryWidthIsDeleted_AddingProposesOneAgain()
        {
            var vm = new DefaultWidthViewModel(new List<double> { 800 });
            vm.CurSelectedItem.Add(vm.WidthList[0]);
            vm.DeleteItem(null);
            vm.AddItem(null);
            Assert.Equal(new[] { 100.0 }, vm.WidthList.Select(w => w.Width));
        }

        [Fact]
        public void SpraySystemRecognition_TurnsRecognisedSystemsIntoRowsOfTheProjectsTypes()
        {
            Settings.Use<SprayTransConfig>("MEP模型改移-喷淋/Config/ConfigData.xml");
            Settings.Use<SpraySymbolConfig>("MEP模型改移-喷淋/Config/SpraySymbolConfig.xml");
            var s = new StandIn().WithPipes();
            Level.Create(s.Doc, MathTool.mmToRevit(4000));
            var heads = s.Doc.AddElement(new Family(s.Doc) { Name = "喷头" });
            foreach (string name in new[] { "上行", "下行" })
                s.Doc.AddElement(new FamilySymbol(s.Doc) { Name = name, Family = heads, Category = Category.GetCategory(s.Doc, BuiltInCategory.OST_Sprinklers) }).Category.Name = "喷头";
            var settings = new SpraySystemSettingViewModel(s.Doc, s.UiApp);
            var vm = new SpraySystemRecognitionViewModel(s.Doc, s.UiApp);

            var system = new SprinklerSystem("", "", "", 0, new[] { new PipeInstanceParam(Mm(0, 0), Mm(3000, 0), 100) }, new MyXYZ[0], "", 0, "", 0, new[] { Mm(1000, 0), Mm(2000, 0) });
            vm.InitData(new[] { system }, settings);

            var row = Assert.IsType<ViewModel.ViewModelItem.SpraySystemRecognitionViewModelItem>(Assert.Single(vm.Items));
            Assert.Equal(new[] { "消防喷淋系统1", "消防喷淋系统", "MEP_卫浴设施常规", "喷头-上行", "喷头-下行" },
                new[] { row.SystemName, row.SelectSpraySystemType, row.SelectPipeFamilyType, row.SelectUpSpreadType, row.SelectDownSpreadType });
            // The configured upright heads are counted per row.
            Assert.Equal(new[] { 1, 2 }, new[] { row.PipeCount, row.SpreadCount });
            // At the storey's height in whole mm, the heads 500 above and below.
            Assert.Equal(new[] { 4000, 4500, 3500 }, new[] { row.SprayPipeOffset, row.UpSpreadOffset, row.DownSpreadOffset });

            // 生成 puts the rows into the systems; its progress window is WPF's and can't open here, so the run fails
            // and says so, and the builder is called here as it calls it.
            Assert.False(Generate(vm.CreateModeling));
            InstanceBuilder.JdCreateSpraySystem(s.Doc, system, settings.VerPipeDiameter, 1, settings.SpeadTypeNameList.IndexOf(settings.SpeadTypeName),
                settings.IsOnlyMainSprPipe, settings.MainPipeDiameter, settings.FittingDistance, new Progress<int>());
            // The configured layout's upright heads stand 500 above the pipe, their risers running down to it.
            var risers = s.All<Pipe>().Select(p => ((LocationCurve)p.Location).Curve).Where(c => c.GetEndPoint(0).Z != c.GetEndPoint(1).Z);
            Assert.Equal(new[] { 4500.0, 4000, 4500, 4000 }, risers.SelectMany(c => new[] { c.GetEndPoint(0).Z, c.GetEndPoint(1).Z }).Select(z => Math.Round(MathTool.RevitTomm(z), 6)));
        }
    }
}
