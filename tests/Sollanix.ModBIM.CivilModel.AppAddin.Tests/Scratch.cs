using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using Xunit.Abstractions;
namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class Scratch : IClassFixture<InstalledData>
    {
        private readonly ITestOutputHelper o; public Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void S()
        {
            var s = new StandIn();
            var app = new UIControlledApplication(s.UiApp, new AddInId(Guid.NewGuid(), "civil"));
            var addin = new AppAddin();
            try { o.WriteLine("start " + addin.OnStartup(app)); } catch (Exception e) { o.WriteLine("E " + e); }
            foreach (var p in s.UiApp.GetRibbonPanels("CivilModel Check Drawing Tools")) o.WriteLine(p.Name + ": " + string.Join(",", p.GetItems().Select(i => i.Name + (i.Enabled ? "+" : "-"))));
            try { o.WriteLine("stop " + addin.OnShutdown(app)); } catch (Exception e) { o.WriteLine("E " + e); }
            Assert.True(false);
        }
    }
}
