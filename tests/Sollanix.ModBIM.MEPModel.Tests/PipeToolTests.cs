/*
 * Exercises SearchRoute and MEPCurveCommon on pipes and ducts made in a fresh MepDocument for each
 * test. In the route test, pipes are joined by AutoConnectProcess before the route is searched.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using AutoConnectProcess = Sollanix.ModBIM.CivilModel.Utils.AutoConnectProcess;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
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
        public void SearchRoute_FollowsTheFittingsFromOnePipeToAnother()
        {
            var m = new MepDocument();
            Pipe a = m.Pipe(Mm(0, 0), Mm(3000, 0));
            Pipe b = m.Pipe(Mm(3000, 0), Mm(3000, 2000));
            Pipe c = m.Pipe(Mm(3000, 2000), Mm(6000, 2000));
            Pipe loose = m.Pipe(Mm(0, 5000), Mm(1000, 5000));
            // Connecting adds fittings to the document, so it runs in a started transaction that
            // is committed before the route is searched.
            using (var t = new Transaction(m.Doc, "connect"))
            {
                t.Start();
                var connect = new AutoConnectProcess(false, 1);
                connect.ConnectPipes(m.Doc, new List<Element> { a, b });
                connect.ConnectPipes(m.Doc, new List<Element> { b, c });
                t.Commit();
            }

            // The route walks from a through both fittings to c, giving three pipes in order, two
            // fittings and atEnd true.
            List<Element> route = SearchRoute.CreateRoute(a, c, out List<FamilyInstance> fittings, out bool atEnd);
            Assert.Equal(new[] { a.Id, b.Id, c.Id }, route.Select(e => e.Id));
            Assert.Equal(2, fittings.Count);
            Assert.True(atEnd);
            // A pipe with no connection to a gives an empty route.
            Assert.Empty(SearchRoute.CreateRoute(a, loose));
        }

        [Fact]
        public void BreakingADuct_KeepsItsSizeOnBothPieces()
        {
            var m = new MepDocument();
            DuctType type = m.Doc.AddElement(new DuctType(m.Doc) { Name = "镀锌钢板", Shape = ConnectorProfileType.Rectangular });
            Duct duct = Duct.Create(m.Doc, m.SystemType.Id, type.Id, m.Level.Id, Mm(0, 0), Mm(4000, 0));
            duct.Width = MathTool.mmToRevit(630);
            duct.Height = MathTool.mmToRevit(320);

            // Breaking the 4000 mm duct at 1500 mm yields two pieces, and each keeps 630 by 320 mm
            // to six decimal places of feet.
            List<MEPCurve> pieces = MEPCurveCommon.BreakMepCuve(m.Doc, duct, Mm(1500, 0));
            Assert.Equal(2, pieces.Count);
            Assert.All(pieces, p => Assert.Equal(MathTool.mmToRevit(630), p.Width, 6));
            Assert.All(pieces, p => Assert.Equal(MathTool.mmToRevit(320), p.Height, 6));
        }
    }
}
