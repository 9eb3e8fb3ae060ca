using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class RecognitionTests
    {
        private static XYZ Mm(double x, double y) => new XYZ(MathTool.mmToRevit(x), MathTool.mmToRevit(y), 0);

        [Fact]
        public void AxisRecognition_MakesTheDrawingAxesGridsOfTheChosenType()
        {
            var s = new StandIn();
            s.Doc.AddElement(new GridType(s.Doc) { Name = "轴网" });
            var axes = new[]
            {
                new GridParam(new List<Curve> { Line.CreateBound(Mm(0, 0), Mm(0, 6000)) }, "1", 0),
                new GridParam(new List<Curve> { Line.CreateBound(Mm(4000, 0), Mm(4000, 6000)) }, "2", 0),
            };
            InstanceBuilder._DwgTrans = Transform.Identity;

            var vm = new AxisRecognitionViewModel(s.UiApp, axes);
            // What 识别 does once its window has the chosen type.
            InstanceBuilder.CreateGrids(s.UiApp, new GridsParam(axes, vm.SelectAxisType.Name));

            Assert.Equal(new[] { "1", "2" }, s.All<Grid>().Select(g => g.Name).OrderBy(n => n));
        }
    }
}
