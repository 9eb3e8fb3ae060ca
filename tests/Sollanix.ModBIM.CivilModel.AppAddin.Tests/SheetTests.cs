using System.Data;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class SheetTests
    {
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
            var table = (DataTable)typeof(CADSheetDistinguishViewBase).GetField("_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewModel);
            var titles = viewModel.GetMatchedTitles();
            for (int i = 0; i < titles.Count; i++)
                table.Columns[i].Caption = titles[i];
        }

        [Fact]
        public void LevelSheet_ReadsItsTitlesAndMakesALevelWithPlansPerRow()
        {
            var application = StandIn.Application();
            Document document = application.ActiveUIDocument.Document;
            var viewModel = new CADLevelSheetDistinguishViewModel(application);
            viewModel.InitFromSheetData(Sheet(3, "标高名称", "标高", "本层高(mm)", "1F", "0.000", "3600", "2F", "3.600", "3600"));
            viewModel.InitViewData();

            Assert.Equal(new[] { "标高名称", "标高", "本层高(mm)" }, viewModel.GetMatchedTitles());
            ConfirmMatchedTitles(viewModel);
            viewModel.Execute(application);

            Level second = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().Single(l => l.Name == "2F");
            Assert.Equal(3600, Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm(second.Elevation), 3);
            Assert.Equal(2, new FilteredElementCollector(document).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Count(v => v.GenLevel.Id == second.Id));
        }
    }
}
