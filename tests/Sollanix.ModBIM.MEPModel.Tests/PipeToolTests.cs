using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using AutoConnectProcess = Sollanix.ModBIM.CivilModel.Utils.AutoConnectProcess;
using Sollanix.ModBIM.MEPModel.Utils;
using Xunit;
using static Sollanix.ModBIM.MEPModel.Tests.MepDocument;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// The pipe tools behind the MEP commands, on pipes made in a stand-in project.
    /// </summary>
    public class PipeToolTests
    {
        [Fact]
        public void BreakMepCurveProcess_CutsThePipeBetweenThePicksAndRemovesIt()
        {
            var m = new MepDocument();
            Pipe pipe = m.Pipe(Mm(0, 0), Mm(6000, 0));
            var picks = new List<SelectElementInfo> { new SelectElementInfo(pipe, Mm(2000, 150)), new SelectElementInfo(pipe, Mm(3000, -80)) };

            Assert.Equal(0, new BreakMepCurveProcess(picks).process());

            Assert.False(pipe.IsValidObject);
            Line[] pieces = m.All<Pipe>().Select(LineOf).OrderBy(l => l.GetEndPoint(0).X).ToArray();
            Assert.Equal(2, pieces.Length);
            Assert.True(pieces[0].GetEndPoint(1).IsAlmostEqualTo(Mm(2000, 0), 1e-6));
            Assert.True(pieces[1].GetEndPoint(0).IsAlmostEqualTo(Mm(3000, 0), 1e-6));
            Assert.True(pieces[1].GetEndPoint(1).IsAlmostEqualTo(Mm(6000, 0), 1e-6));
        }

        [Fact]
        public void AutoConnectProcess_JoinsTwoPipesMeetingAtACornerWithAnElbow()
        {
            var m = new MepDocument();
            Pipe a = m.Pipe(Mm(0, 0), Mm(3000, 0));
            Pipe b = m.Pipe(Mm(3000, 0), Mm(3000, 2000));

            using (var t = new Transaction(m.Doc, "connect"))
            {
                t.Start();
                new AutoConnectProcess(false, 1).ConnectPipes(m.Doc, new List<Element> { a, b });
                t.Commit();
            }

            FamilyInstance elbow = Assert.Single(m.All<FamilyInstance>());
            Assert.Equal("Elbows", elbow.Symbol.Name);
            Assert.All(new[] { a, b }, p => Assert.Contains(p.ConnectorManager.Connectors.Cast<Connector>(), c => c.IsConnected));
        }

        [Fact]
        public void SearchRoute_FollowsTheFittingsFromOnePipeToAnother()
        {
            var m = new MepDocument();
            Pipe a = m.Pipe(Mm(0, 0), Mm(3000, 0));
            Pipe b = m.Pipe(Mm(3000, 0), Mm(3000, 2000));
            Pipe c = m.Pipe(Mm(3000, 2000), Mm(6000, 2000));
            Pipe loose = m.Pipe(Mm(0, 5000), Mm(1000, 5000));
            using (var t = new Transaction(m.Doc, "connect"))
            {
                t.Start();
                var connect = new AutoConnectProcess(false, 1);
                connect.ConnectPipes(m.Doc, new List<Element> { a, b });
                connect.ConnectPipes(m.Doc, new List<Element> { b, c });
                t.Commit();
            }

            List<Element> route = SearchRoute.CreateRoute(a, c, out List<FamilyInstance> fittings, out bool atEnd);
            Assert.Equal(new[] { a.Id, b.Id, c.Id }, route.Select(e => e.Id));
            Assert.Equal(2, fittings.Count);
            Assert.True(atEnd);
            Assert.Empty(SearchRoute.CreateRoute(a, loose));
        }

        [Fact]
        public void AutoBendProcess_LiftsThePipeBeyondThePickWithASlopedPieceAndTwoElbows()
        {
            var m = new MepDocument();
            Settings.Use<API.ConfigData.SpeedTurnOverConfigData>(Settings.Copy("ModBIM/Config/SpeedTurnOverConfig.xml"));
            Pipe pipe = m.Pipe(Mm(0, 0), Mm(6000, 0));
            var picks = new List<SelectElementInfo> { new SelectElementInfo(pipe, Mm(2000, 100)), new SelectElementInfo(pipe, Mm(5000, 0)) };

            Assert.True(AutoBendProcess.Instance().StartAutoBend(m.Doc, picks, 0));

            Line[] runs = m.All<Pipe>().Select(LineOf).OrderBy(l => l.GetEndPoint(0).X).ToArray();
            Assert.Equal(3, runs.Length);
            Assert.True(runs[0].GetEndPoint(1).IsAlmostEqualTo(Mm(2000, 0), 1e-6));
            Assert.True(runs[1].Direction.IsAlmostEqualTo(new XYZ(1, 0, 1).Normalize(), 1e-6));
            Assert.True(runs[2].GetEndPoint(0).IsAlmostEqualTo(Mm(2150, 0, 150), 1e-6));
            Assert.True(runs[2].GetEndPoint(1).IsAlmostEqualTo(Mm(6000, 0, 150), 1e-6));
            Assert.Equal(2, m.All<FamilyInstance>().Count(f => f.Symbol.Name == "Elbows"));
        }

        [Fact]
        public void GridTool_MakesNamedGridsOfAType_AndListsTheProjectGrids()
        {
            var m = new MepDocument();
            GridType plain = m.Doc.AddElement(new GridType(m.Doc) { Name = "6.5mm 编号" });
            GridType bubbles = m.Doc.AddElement(new GridType(m.Doc) { Name = "双标头" });

            Grid line = GridTool.CreateGrid(m.Doc, "A", false, Line.CreateBound(Mm(0, 0), Mm(0, 9000)), bubbles.Id);
            Grid arc = GridTool.CreateGrid(m.Doc, "1/A", true, Arc.Create(Mm(0, 0), 10, 0, 1.5, XYZ.BasisX, XYZ.BasisY), null);
            Assert.Null(GridTool.CreateGrid(m.Doc, "B", false, Arc.Create(Mm(0, 0), 10, 0, 1.5, XYZ.BasisX, XYZ.BasisY), null));

            Assert.Equal(new[] { "A", "1/A" }, GridTool.GetAllGrids(m.Doc).Select(g => g.Name));
            Assert.Equal(bubbles.Id, line.GetTypeId());
            Assert.True(arc.IsCurved);
            Assert.Equal(new[] { plain.Id, bubbles.Id }, GridTool.GetAllGridTypes(m.Doc).Select(t => t.Id));
        }

        [Fact]
        public void PipeChamferProcess_CutsTheCornerOfTwoPipesWithASlopedPiece()
        {
            var m = new MepDocument();
            Settings.Unread<API.ConfigData.SpeedConnectConfigData>().ChamferDistance = 500;
            Pipe a = m.Pipe(Mm(0, 0), Mm(3000, 0));
            Pipe b = m.Pipe(Mm(3000, 0), Mm(3000, 3000));
            new AutoConnectProcess(false, 1).ConnectPipes(m.Doc, new List<Element> { a, b });
            var picks = new List<SelectElementInfo> { new SelectElementInfo(a, Mm(1000, 0)), new SelectElementInfo(b, Mm(3000, 1000)) };

            try
            {
                new PipeChamferProcess(m.Doc, picks).Process();
            }
            catch (System.TypeInitializationException)
            {
                // The process ends by showing its summary in a WinForms message box, which Mono
                // cannot open without a display; the chamfer is made before it.
            }

            Line[] runs = m.All<Pipe>().Select(LineOf).OrderBy(l => l.GetEndPoint(0).X).ThenBy(l => l.GetEndPoint(0).Y).ToArray();
            Assert.Equal(3, runs.Length);
            Assert.True(runs[0].GetEndPoint(1).IsAlmostEqualTo(Mm(2500, 0), 1e-6));
            Assert.True(runs[1].GetEndPoint(1).IsAlmostEqualTo(Mm(3000, 500), 1e-6));
            Assert.True(runs[2].GetEndPoint(0).IsAlmostEqualTo(Mm(3000, 500), 1e-6));
            Assert.Equal(2, m.All<FamilyInstance>().Length);
        }
    }
}
