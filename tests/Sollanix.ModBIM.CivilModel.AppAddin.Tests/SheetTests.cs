/*
 * Drives the CAD sheet view models against a StandIn document and its UiApp. A test loads a flat
 * grid of cell strings through InitFromSheetData and builds the view with InitViewData. It then
 * either asks the view model to title, check or search columns, or confirms the matched titles and
 * calls Execute to inspect the elements made. Confirming titles writes captions into the private
 * _table of CADSheetDistinguishViewBase by reflection, and the tests always do this after
 * InitViewData and before Execute. Private members of the commands are reached by reflection too
 * and invoked with the arguments the commands pass.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.AppAddin.Command;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class SheetTests : IClassFixture<InstalledData>
    {
        /// <summary>
        /// Builds a SheetData from a flat cell list, added in the order given so the first
        /// `columns` cells make up the first row. RowCount is the integer quotient: for example, 9
        /// cells over 3 columns gives 3 rows.
        /// </summary>
        private static SheetData Sheet(int columns, params string[] cells)
        {
            var sheet = new SheetData { ColCount = columns, RowCount = cells.Length / columns };
            foreach (string cell in cells)
                sheet.AddItem(cell);
            return sheet;
        }

        /// <summary>The titles the sheet form lets the user confirm, set on the table's columns.</summary>
        private static void ConfirmMatchedTitles(CADSheetDistinguishViewBase viewModel)
        {
            // The table field is private, so it is read by reflection; if the field were renamed,
            // GetField would return null and GetValue would throw here.
            var table = (DataTable)typeof(CADSheetDistinguishViewBase).GetField("_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewModel);
            var titles = viewModel.GetMatchedTitles();
            // Title i is set as the caption of column i, so the matched titles are taken as lining
            // up with the table's columns from the left.
            for (int i = 0; i < titles.Count; i++)
                table.Columns[i].Caption = titles[i];
        }

        [Fact]
        public void LevelSheet_ReadsItsTitlesAndMakesALevelWithPlansPerRow()
        {
            var s = new StandIn(); var application = s.UiApp;
            Document document = s.Doc;
            var viewModel = new CADLevelSheetDistinguishViewModel(application);
            // The header row is followed by storeys 1F and 3F. The test expects 3F at 7200 mm from
            // the cell 7.200, so the elevation column is read as metres, while storey heights are
            // in mm.
            viewModel.InitFromSheetData(Sheet(3, "标高名称", "标高", "本层高(mm)", "1F", "0.000", "3600", "3F", "7.200", "3600"));
            viewModel.InitViewData();

            // The header texts are recognised as the three column titles, in the order they
            // appear.
            Assert.Equal(new[] { "标高名称", "标高", "本层高(mm)" }, viewModel.GetMatchedTitles());
            ConfirmMatchedTitles(viewModel);
            viewModel.Execute(application);

            // Single fails if Execute made no level named 3F, or more than one.
            Level third = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().Single(l => l.Name == "3F");
            // The level's internal elevation is converted back to millimetres and must be 7200 to
            // three decimals.
            Assert.Equal(7200, Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm(third.Elevation), 3);
            // Exactly two plan views must have the new 3F level as their generating level.
            Assert.Equal(2, new FilteredElementCollector(document).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Count(v => v.GenLevel.Id == third.Id));
        }

        [Fact]
        public void ColumnSheet_MakesAStructuralColumnTypePerNameAndSize()
        {
            var s = new StandIn();
            // The column family keeps each type's storey range as text, unset in the template.
            s.Template(BuiltInCategory.OST_StructuralColumns, "HY_结构柱", "柱宽", "柱高").FamilyManager
                .AddParameter("标高范围", BuiltInParameterGroup.PG_DATA, ParameterType.Text, false);
            var viewModel = new CadColumnSheetDistinguishViewModel(s.UiApp);
            // KZ1 appears on two storey ranges with the same 500x600 section, so one type named
            // from the name and the size is expected.
            viewModel.InitFromSheetData(Sheet(3, "构件名称", "标高范围", "截面尺寸(bxh)", "KZ1", "0~3.6", "500x600", "KZ1", "3.6~7.2", "500x600"));
            viewModel.InitViewData();
            ConfirmMatchedTitles(viewModel);
            // The first view row holds the sheet's header texts and is removed so that only data
            // rows reach Execute.
            viewModel.DeleteRows(new System.Collections.Generic.List<object> { viewModel.DataView[0] });
            viewModel.Execute(s.UiApp);

            // Single also proves that the two KZ1 rows produced one type, not two.
            FamilySymbol type = s.All<FamilySymbol>().Single(t => t.Name == "KZ1_500x600");
            Assert.Equal(new[] { "HY_结构柱", "结构柱" }, new[] { type.Family.Name, type.Category.Name });
            // b from 500x600 fills the first size parameter of the template and h the second,
            // compared to nine decimals.
            Assert.Equal(500 * StandIn.Mm, type.LookupParameter("柱宽").AsDouble(), 9);
            Assert.Equal(600 * StandIn.Mm, type.LookupParameter("柱高").AsDouble(), 9);
            // The check the column-by-sheet command makes before it recognises columns.
            Assert.True((bool)typeof(ColumnRecognitionByColumnSheetCommand).GetMethod("HaveColumnSheetRecognition", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ColumnRecognitionByColumnSheetCommand(), new object[] { s.Doc }));
        }

        [Fact]
        public void LevelSheet_ElevationColumn_WhenTitled_FlagsAnElevationListedTwice()
        {
            var viewModel = new CADLevelSheetDistinguishViewModel(new StandIn().UiApp);
            // Two columns with no header row: the columns are titled through CheckColName as the
            // form would, and 3F repeats 2F's elevation of 3.600.
            viewModel.InitFromSheetData(Sheet(2, "1F", "0.000", "2F", "3.600", "3F", "3.600"));
            viewModel.InitViewData();
            Assert.True(viewModel.CheckColName(0, "标高名称") && viewModel.CheckColName(1, "标高"));
            var errors = new System.Collections.Generic.List<int>();

            // Retitling column 1 from [空白] to the elevation title fails the check. The rows
            // holding the repeated elevation, 1 and 2 counted from zero, are collected into
            // errors.
            Assert.False(viewModel.CheckCurColumn(1, "[空白]", "标高", ref errors, false));
            Assert.Equal(new[] { 1, 2 }, errors);
        }

        [Fact]
        public void Sheet_FindNext_AfterAHitInTheFirstColumn_GoesOnToTheNextHit()
        {
            var viewModel = new CADLevelSheetDistinguishViewModel(new StandIn().UiApp);
            viewModel.InitFromSheetData(Sheet(2, "1F", "0.000", "2F", "3.600"));
            viewModel.InitViewData();
            // column starts at -1 so that the first search begins with cell (0,0); FindNext writes
            // each hit back through the refs, and the next call resumes from there.
            int row = 0, column = -1;

            Assert.True(viewModel.FindNext("F", ref row, ref column));
            Assert.Equal(new[] { 0, 0 }, new[] { row, column });
            // Starting after the hit at (0,0), the search passes over 0.000 at (0,1) and finds 2F
            // at (1,0).
            Assert.True(viewModel.FindNext("F", ref row, ref column));
            Assert.Equal(new[] { 1, 0 }, new[] { row, column });
        }

        [Fact]
        public void ColumnSheet_SizeWrittenWithAStar_MakesTheTypeOnceTheSizeColumnIsTitled()
        {
            var s = new StandIn();
            s.Template(BuiltInCategory.OST_StructuralColumns, "HY_结构柱", "柱宽", "柱高").FamilyManager
                .AddParameter("标高范围", BuiltInParameterGroup.PG_DATA, ParameterType.Text, false);
            var viewModel = new CadColumnSheetDistinguishViewModel(s.UiApp);
            // The size is written 500*600 rather than 500x600, yet the expected type name still
            // uses the x form.
            viewModel.InitFromSheetData(Sheet(3, "构件名称", "标高范围", "截面尺寸(bxh)", "KZ1", "0~3.6", "500*600"));
            viewModel.InitViewData();
            ConfirmMatchedTitles(viewModel);
            viewModel.DeleteRows(new System.Collections.Generic.List<object> { viewModel.DataView[0] });
            var errors = new System.Collections.Generic.List<int>();

            // The check the form makes when the size column gets its title.
            Assert.True(viewModel.CheckCurColumn(2, "[空白]", "截面尺寸(bxh)", ref errors, false));
            viewModel.Execute(s.UiApp);

            // Only the existence of the type is checked here, not how many were made.
            Assert.Contains(s.All<FamilySymbol>(), t => t.Name == "KZ1_500x600");
        }

        /// <summary>
        /// The sheet commands read the table of the linked drawing in the picked box (the plan-view redirect before the
        /// pick goes through a WPF window, which doesn't load under Mono, so the match is called as the command calls it).
        /// </summary>
        [Fact]
        public void SheetCommand_TakesTheLinkedDrawingWhereItIsPlaced_InThePickedBox()
        {
            var s = new StandIn();
            string drawing = Path.Combine(Path.GetTempPath(), "柱表.dwg");
            // An empty file is enough to give the link its path; the drawing's content comes from
            // the geometry added to the instance afterwards.
            File.WriteAllText(drawing, "");
            // With centred placement at (100,50,0), the added 40 x 20 line has its centre (20,10)
            // placed on that point, so the instance origin is expected at (80,40,0).
            var options = new DWGImportOptions { Placement = ImportPlacement.Centered, ReferencePoint = new XYZ(100, 50, 0) };
            s.Doc.Link(drawing, options, s.UiApp.ActiveUIDocument.ActiveView, out ElementId linked);
            ((ImportInstance)s.Doc.GetElement(linked)).DrawingGeometry.Add(Line.CreateBound(new XYZ(0, 0, 0), new XYZ(40, 20, 0)));

            // The picked corners (110,55) and (130,70) fall on the drawing as placed, spanning
            // (80,40) to (120,60), and not on its own extent of (0,0) to (40,20). The match
            // therefore has to use the instance's transform.
            Assert.True((bool)typeof(CADSheetDistinguishBaseCommand).GetMethod("SetLinkInstanceInfo", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new CADLevelSheetDistinguishCommand(), new object[] { s.Doc, new XYZ(110, 55, 0), new XYZ(130, 70, 0) }));
            // The match reports through static fields of InstanceBuilder, which keep their values
            // after this test ends.
            Assert.Equal(drawing, InstanceBuilder._DwgFullPath);
            Assert.True(InstanceBuilder._DwgTrans.Origin.IsAlmostEqualTo(new XYZ(80, 40, 0)));
            File.Delete(drawing);
        }
    }
}
