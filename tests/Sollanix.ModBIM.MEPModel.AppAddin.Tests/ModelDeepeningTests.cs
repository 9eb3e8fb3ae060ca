using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class ModelDeepeningTests
    {
        [Fact]
        public void SpeedConnect_JoinsTwoPipesWithAnElbow()
        {
            var s = new StandIn().WithPipes();
            var t = new Transaction(s.Doc, "test");
            t.Start();
            var a = s.Pipe(new XYZ(0, 0, 10), new XYZ(10, 0, 10));
            var b = s.Pipe(new XYZ(12, 2, 10), new XYZ(12, 12, 10));
            Settings.Fresh<SpeedConnectConfigData>();
            var vm = new SpeedConnectViewModel(s.UiApp) { IsProcessPipe = true };
            vm.ResultElements.AddRange(new Element[] { a, b });

            Assert.True(vm.ModelDeepening(new AutoConnectProcess(false, 1d) { _nConnectAngle = 90 }));
            t.Commit();

            var elbow = new FilteredElementCollector(s.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            Assert.Equal(new[] { a.Id, b.Id }, elbow.MEPModel.ConnectorManager.Connectors.Cast<Connector>().SelectMany(c => c.AllRefs.Cast<Connector>()).Select(c => c.Owner.Id).OrderBy(i => i.IntegerValue));
        }
    }
}
