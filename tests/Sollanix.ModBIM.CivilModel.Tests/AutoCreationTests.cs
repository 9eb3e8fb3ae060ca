/*
 * Tests the lintel, ring-beam and reserved-hole creators on one straight wall. The lintel
 * placement method is called directly, while the ring-beam and hole steps are private, so Step
 * invokes them by reflection. Each test places openings or a pipe at known positions in feet and
 * checks the resulting curve ends, lengths, type names or host.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>The creators that work on walls with openings.</summary>
    public class AutoCreationTests
    {
        private const double Mm = 1 / 304.8;

        /// <summary>
        /// Each test counts what a creator made by family name through this lookup.
        /// </summary>
        private static List<FamilyInstance> Instances(StandIn s, string family) =>
            new FilteredElementCollector(s.Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Symbol.FamilyName == family).ToList();

        [Fact]
        public void LintelLine_OverhangsTheOpening_ButStopsAtTheWallEndAndTheNextOpening()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            // The door is 2.5 ft wide centred at x = 1.75, so it spans 0.5 to 3 ft; the window is
            // 1.5 ft wide centred at 4.25, so it spans 3.5 to 5 ft.
            FamilyInstance near = s.Doc.Create.NewFamilyInstance(new XYZ(1.75, 0, 0), s.Symbol(BuiltInCategory.OST_Doors, "双扇门", "M2521", 2.5, 0.5, 7), wall, s.Level, StructuralType.NonStructural);
            FamilyInstance next = s.Doc.Create.NewFamilyInstance(new XYZ(4.25, 0, 0), s.Symbol(BuiltInCategory.OST_Windows, "窗", "C1521", 1.5, 0.5, 7), wall, s.Level, StructuralType.NonStructural);
            var creator = new LintelCreator(s.UiApp, null, new List<Element> { wall });
            Curve wallCurve = ((LocationCurve)wall.Location).Curve;
            Curve lintel = null;
            XYZ middle = null;
            double z = 7 + 150 * Mm;

            // For the opening from 0.5 to 3 ft, the test expects the lintel to run from the wall
            // start at 0 ft to 3.5 ft, where the window begins, so it overhangs on both sides
            // without passing either limit.
            Assert.True(creator.CreateLintelLoction(wallCurve, wallCurve.GetEndPoint(0), wallCurve.GetEndPoint(1), new XYZ(0.5, 0, z), new XYZ(3, 0, z),
                1, ref lintel, ref middle, 150, new List<Element> { near, next }));

            Assert.True(new XYZ(0, 0, z).IsAlmostEqualTo(lintel.GetEndPoint(0)));
            Assert.True(new XYZ(3.5, 0, z).IsAlmostEqualTo(lintel.GetEndPoint(1)));
        }
    
        /// <summary>Runs a step of a creator whose job runs beneath a progress window.</summary>
        private static object Step(object creator, string name, params object[] args) =>
            creator.GetType().GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(creator, args);

        [Fact]
        public void RingBeams_BreakAtTheWindowsTheyCross()
        {
            var s = new StandIn();
            s.Symbol(BuiltInCategory.OST_GenericModel, GlobalConsts.FamilyName_Beam, "默认");
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            // The window is 4 ft wide centred at x = 10, so it covers x from 8 to 12 ft, and 3 to
            // 7 ft in height.
            s.Doc.Create.NewFamilyInstance(new XYZ(10, 0, 3), s.Symbol(BuiltInCategory.OST_Windows, "窗", "C1212", 4, 0.5, 4), wall, s.Level, StructuralType.NonStructural);
            var creator = new RingBeamCreator(s.UiApp, RingBeamSettingData.Instance(), new List<Wall> { wall });
            var curves = new List<Curve>();
            var beams = new List<Element>();
            // A beam 180 mm deep along the middle of the wall, its top 5 ft up: it crosses the window (3 ft to 7 ft).
            var middle = new List<Curve> { Line.CreateBound(new XYZ(0, 0, 5), new XYZ(20, 0, 5)) };
            // Reading curves back from args[2] after the call picks up the list, whether the
            // method filled the one passed in or replaced it through a ref or out parameter.
            object[] args = { System.Tuple.Create(wall, 0, middle), 180 * Mm, curves };

            Step(creator, "GetRingBeamCurves", args);
            curves = (List<Curve>)args[2];
            // The expected type name below joins these two numbers as 200x180.
            object[] create = { curves, s.Level, 180.0, 200.0, beams };
            Step(creator, "CreatRingBeam", create);

            // The 20 ft middle line minus the window's span from 8 to 12 ft leaves two 8 ft
            // pieces, the second starting at x = 12.
            Assert.Equal(new[] { 8.0, 8.0 }, curves.Select(c => System.Math.Round(c.Length, 6)));
            Assert.True(new XYZ(12, 0, 5).IsAlmostEqualTo(curves[1].GetEndPoint(0)));
            List<FamilyInstance> made = Instances(s, GlobalConsts.FamilyName_Beam);
            Assert.Equal(2, made.Count);
            Assert.All(made, b => Assert.Equal("圈梁_200x180", b.Symbol.Name));
            // Run again, the beams are found in place.
            Assert.Equal(0, Step(creator, "CreatRingBeam", new object[] { curves, s.Level, 180.0, 200.0, new List<Element>() }));
        }
    
        [Fact]
        public void ReservedHoles_WhereAPipeCrossesAWall()
        {
            var s = new StandIn();
            // The hole families' category, under the name the creator looks for.
            Category.GetCategory(s.Doc, BuiltInCategory.OST_Mass).Name = "壳体-方圆";
            s.Symbol(BuiltInCategory.OST_Mass, "圆形开洞", "墙上开洞-管线");
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            Pipe pipe = Pipe.Create(s.Doc, ElementId.InvalidElementId, ElementId.InvalidElementId, s.Level.Id, new XYZ(10, -5, 5), new XYZ(10, 5, 5));
            // The pipe crosses the wall at x = 10, 5 ft up, and has a 100 mm diameter.
            pipe.AddParameter("管道直径", StorageType.Double).Set(100 * Mm);
            var creator = new ReservedHoleCreator(s.UiApp, ReservedHoleSettingData.Instance(), new List<Element> { pipe });

            var hosts = (List<Element>)Step(creator, "GetBeReservedHoleElements");
            Step(creator, "ProcessPipe", pipe, hosts);

            // GetBeReservedHoleElements is expected to return just the crossed wall; ProcessPipe
            // then places a single hole hosted on that wall.
            Assert.Equal(new[] { wall.Id }, hosts.Select(h => h.Id));
            FamilyInstance hole = Assert.Single(Instances(s, "圆形开洞"));
            // A 140 mm sleeve puts the placement point half of that, 70 mm, below the pipe's
            // centre line at 5 ft.
            Assert.Same(wall, hole.Host);
            // Centred on the pipe: the sleeve is 40 mm wider than the pipe.
            Assert.True(new XYZ(10, 0, 5 - 70 * Mm).IsAlmostEqualTo(((LocationPoint)hole.Location).Point));
        }
    }
}
