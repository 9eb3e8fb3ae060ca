/*
 * Runs the pipe-editing view models and the break command on pipes made through StandIn, then
 * checks the pipes and fittings left behind. Speed connect joins two pipes with an elbow.
 * Single-side and double-side turn-over lift part of a pipe on a 45 degree rise, and many-side
 * turn-over lifts connected pipes. Break removes the stretch between two picks, and chamfer cuts
 * the corner of two connected pipes. Settings.Fresh gives each test a known configuration, and the
 * turn-over tests fix height and angle through TurnOverSettings before their view models are
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using AutoConnectProcess = Sollanix.ModBIM.CivilModel.Utils.AutoConnectProcess;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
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
            // Pipe a ends at (10, 0) and pipe b starts at (12, 2), in feet: a gap with the pipes
            // at right angles, so joining them needs a turn.
            var a = s.Pipe(new XYZ(0, 0, 10), new XYZ(10, 0, 10));
            var b = s.Pipe(new XYZ(12, 2, 10), new XYZ(12, 12, 10));
            Settings.Fresh<SpeedConnectConfigData>();
            var vm = new SpeedConnectViewModel(s.UiApp) { IsProcessPipe = true };
            vm.ResultElements.AddRange(new Element[] { a, b });

            // The AutoConnectProcess passed in carries a connect angle of 90, matching the right
            // angle between the two pipes.
            Assert.True(vm.ModelDeepening(new AutoConnectProcess(false, 1d) { _nConnectAngle = 90 }));
            t.Commit();

            // Single throws unless there is exactly one family instance, so the connect must add
            // one fitting and nothing else.
            var elbow = new FilteredElementCollector(s.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            Assert.Equal("弯头", elbow.Symbol.FamilyName);
            // Each connection of the elbow leads back to a pipe; sorted by id, the owners must be
            // exactly a and then b.
            Assert.Equal(new[] { a.Id, b.Id }, elbow.MEPModel.ConnectorManager.Connectors.Cast<Connector>().SelectMany(c => c.AllRefs.Cast<Connector>()).Select(c => c.Owner.Id).OrderBy(i => i.IntegerValue));
            Assert.All(new[] { a, b }, p => Assert.Contains(p.ConnectorManager.Connectors.Cast<Connector>(), c => c.IsConnected));
        }
    
        private static XYZ Mm(double x, double y, double z = 0) => new XYZ(MathTool.mmToRevit(x), MathTool.mmToRevit(y), MathTool.mmToRevit(z));

        private static Line LineOf(Element run) => (Line)((LocationCurve)run.Location).Curve;

        /// <summary>
        /// Resets the turn-over config and gives single, double and many-side modes the same height
        /// and angle, so all three tests expect the same lift.
        /// </summary>
        private static SpeedTurnOverConfigData TurnOverSettings()
        {
            // As shipped: 150 mm high at 45 degrees, upwards.
            var settings = Settings.Fresh<SpeedTurnOverConfigData>();
            settings.SingleStartTurnOverHeight = settings.DoubleStartTurnOverHeight = settings.MuchStartTurnOverHeight = 150;
            // The 45 degree slope asserted on runs[1] depends on this angle value of 1.
            settings.SingleTurnOverAngle = settings.DoubleTurnOverAngle = settings.MuchTurnOverAngle = 1;
            return settings;
        }

        [Fact]
        public void SpeedTurnOver_SingleSide_LiftsThePipeBeyondThePick_DoubleSide_BetweenThePicks()
        {
            TurnOverSettings();
            var s = new StandIn().WithPipes();
            Pipe pipe = s.Pipe(Mm(0, 0), Mm(6000, 0));
            var single = new SpeedSingleOrDoubleTurnOverViewModel(s.UiApp, true);
            // The first pick is 100 mm off the pipe's axis, yet the cut comes at x = 2000 on the
            // axis, as runs[0] shows. The second pick, at x = 5000, lies on the part that ends up
            // lifted.
            single.ResultElements.AddRange(new[] { new SelectElementInfo(pipe, Mm(2000, 100)), new SelectElementInfo(pipe, Mm(5000, 0)) });
            Assert.True(single.ModelDeepening());
            // Three pipes result: the low piece ends at z = 0, while the sloped piece and the
            // lifted rest end at 150 mm.
            Assert.Equal(new[] { 0.0, 150.0, 150.0 }, s.All<Pipe>().Select(p => Math.Round(MathTool.RevitTomm(LineOf(p).GetEndPoint(1).Z))).OrderBy(z => z));
            // A 45 degree piece rises from the pick to the lifted rest of the pipe, with an elbow at each end.
            Line[] runs = s.All<Pipe>().Select(LineOf).OrderBy(l => l.GetEndPoint(0).X).ToArray();
            Assert.True(runs[0].GetEndPoint(1).IsAlmostEqualTo(Mm(2000, 0), 1e-6));
            Assert.True(runs[1].Direction.IsAlmostEqualTo(new XYZ(1, 0, 1).Normalize(), 1e-6));
            // A 150 mm rise at 45 degrees also runs 150 mm along x, from 2000 to 2150, where the
            // lifted rest starts at z = 150 and runs on to x = 6000.
            Assert.True(runs[2].GetEndPoint(0).IsAlmostEqualTo(Mm(2150, 0, 150), 1e-6) && runs[2].GetEndPoint(1).IsAlmostEqualTo(Mm(6000, 0, 150), 1e-6));
            Assert.Equal(2, s.All<FamilyInstance>().Count(f => f.Symbol.FamilyName == "弯头"));

            // A new StandIn, so the double-side case starts from an unchanged pipe.
            s = new StandIn().WithPipes();
            pipe = s.Pipe(Mm(0, 0), Mm(6000, 0));
            var both = new SpeedSingleOrDoubleTurnOverViewModel(s.UiApp, false);
            both.ResultElements.AddRange(new[] { new SelectElementInfo(pipe, Mm(2000, 0)), new SelectElementInfo(pipe, Mm(4000, 0)) });
            Assert.True(both.ModelDeepening());
            // Exactly one pipe has both ends above z = 0.
            Pipe lifted = Assert.Single(s.All<Pipe>(), p => LineOf(p).GetEndPoint(0).Z > 0 && LineOf(p).GetEndPoint(1).Z > 0);
            // The lifted pipe lies strictly inside the two picks, since the sloped pieces take up
            // room on each side.
            Assert.True(LineOf(lifted).GetEndPoint(0).X > Mm(2000, 0).X && LineOf(lifted).GetEndPoint(1).X < Mm(4000, 0).X);
        }

        [Fact]
        public void SpeedTurnOver_ManySides_LiftsTheConnectedPipes()
        {
            TurnOverSettings();
            var s = new StandIn().WithPipes();
            Pipe a = s.Pipe(Mm(0, 0), Mm(3000, 0));
            Pipe b = s.Pipe(Mm(3000, 0), Mm(3000, 2000));
            // The pipes share the end (3000, 0); ConnectPipes joins them there first, so the
            // turn-over acts on connected pipes.
            new AutoConnectProcess(false, 1).ConnectPipes(s.Doc, new List<Element> { a, b });
            var vm = new SpeedMuchSideTurnOverViewModel(s.UiApp);
            vm.ResultElements.AddRange(new[] { new SelectElementInfo(a, Mm(1000, 0)), new SelectElementInfo(b, Mm(3000, 1000)) });

            Assert.True(vm.ModelDeepening());
            // Only one pipe starting 150 mm up is required; the rest of the layout is not checked.
            Assert.Contains(s.All<Pipe>(), p => Math.Round(MathTool.RevitTomm(LineOf(p).GetEndPoint(0).Z)) == 150);
        }

        [Fact]
        public void BreakMepCurve_CutsThePickedPipeBetweenTheTwoPicks()
        {
            var s = new StandIn().WithPipes();
            Pipe pipe = s.Pipe(Mm(0, 0), Mm(6000, 0));
            // The two picks the command receives, the first 100 mm off the pipe's axis.
            s.UiApp.ActiveUIDocument.Selection.PresetReferences.Add(new Reference(pipe, Mm(2000, 100)));
            s.UiApp.ActiveUIDocument.Selection.PresetReferences.Add(new Reference(pipe, Mm(3000, 0)));

            Assert.Equal(Result.Succeeded, StandIn.Run("BreakMepCurveCommand", s.UiApp));
            // End x values of 2000 and 6000: the piece before the first pick and the piece after
            // the second, with the stretch from 2000 to 3000 removed.
            Assert.Equal(new[] { 2000.0, 6000.0 }, s.All<Pipe>().Select(p => Math.Round(MathTool.RevitTomm(LineOf(p).GetEndPoint(1).X))).OrderBy(x => x));
            // The picked pipe is replaced by new pieces, so the original element is gone.
            Assert.False(pipe.IsValidObject);
            Line[] pieces = s.All<Pipe>().Select(LineOf).OrderBy(l => l.GetEndPoint(0).X).ToArray();
            Assert.True(pieces[0].GetEndPoint(1).IsAlmostEqualTo(Mm(2000, 0), 1e-6) && pieces[1].GetEndPoint(0).IsAlmostEqualTo(Mm(3000, 0), 1e-6));
        }
    
        [Fact]
        public void PipeChamfer_CutsTheCornerOfTwoConnectedPipes()
        {
            // A chamfer distance of 500 mm cuts each pipe back that far from the shared corner at
            // (3000, 0).
            Settings.Fresh<SpeedConnectConfigData>().ChamferDistance = 500;
            var s = new StandIn().WithPipes();
            Pipe a = s.Pipe(Mm(0, 0), Mm(3000, 0));
            Pipe b = s.Pipe(Mm(3000, 0), Mm(3000, 3000));
            new AutoConnectProcess(false, 1).ConnectPipes(s.Doc, new List<Element> { a, b });
            var vm = new PipeChamferViewModel(s.UiApp);
            vm.ResultElements.AddRange(new[] { new SelectElementInfo(a, Mm(1000, 0)), new SelectElementInfo(b, Mm(3000, 1000)) });

            try
            {
                vm.ModelDeepening();
            }
            catch (TypeInitializationException)
            {
                // The chamfer ends by showing its summary in a WinForms box, which Mono can't open
                // without a display; the chamfer is made before it.
            }

            // Sorted by start x and then y: pipe a, then the diagonal, then pipe b.
            Line[] runs = s.All<Pipe>().Select(LineOf).OrderBy(l => l.GetEndPoint(0).X).ThenBy(l => l.GetEndPoint(0).Y).ToArray();
            Assert.Equal(3, runs.Length);
            // 3000 − 500 = 2500 along pipe a.
            Assert.True(runs[0].GetEndPoint(1).IsAlmostEqualTo(Mm(2500, 0), 1e-6));
            // The diagonal runs from (2500, 0) to (3000, 500), where 0 + 500 = 500 along pipe b.
            Assert.True(runs[1].GetEndPoint(0).IsAlmostEqualTo(Mm(2500, 0), 1e-6) && runs[1].GetEndPoint(1).IsAlmostEqualTo(Mm(3000, 500), 1e-6));
            Assert.True(runs[2].GetEndPoint(0).IsAlmostEqualTo(Mm(3000, 500), 1e-6));
            // Two family instances, one for each joint of the diagonal.
            Assert.Equal(2, s.All<FamilyInstance>().Length);
        }
    }
}
