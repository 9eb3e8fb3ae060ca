/*
 * Builds elements in a StandIn document through each modeling class, starting from model
 * parameters, then checks what was made. Templates and types that the modeling looks up by name
 * are added to the document first. The constructor resets the static InstanceBuilder._DwgTrans to
 * identity for each test, because xUnit creates a new instance per test and that static field
 * keeps whatever an earlier test set.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.StructureAPI.Modeling;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>Each modeling class builds its elements from model parameters such as the recognition makes.</summary>
    public class ModelingTests
    {
        private const double Mm = 1 / 304.8;

        public ModelingTests()
        {
            // The drawing lies where the model does.
            InstanceBuilder._DwgTrans = Transform.Identity;
        }

        /// <summary>
        /// Collects every element of type T in the given test's document.
        /// </summary>
        private static List<T> All<T>(StandIn s) where T : Element =>
            new FilteredElementCollector(s.Doc).OfClass(typeof(T)).Cast<T>().ToList();

        [Fact]
        public void Beams_OneTypePerSection_LieAlongTheirCurves()
        {
            var s = new StandIn();
            // The beam family and its width and height parameters, under the names the modeling looks for.
            FamilySymbol template = s.Symbol(BuiltInCategory.OST_StructuralFraming, InstanceBuilder.beamFamilyTemplateName, "默认");
            template.AddParameter("哴", StorageType.Double);
            template.AddParameter("戮", StorageType.Double);
            // Two 20 ft beams: the first has a per-beam section of (0,0) and ends up with the
            // shared 300 x 600, while the second has its own 250 x 500, giving one type per
            // distinct section.
            var beams = new BeamsParam(new Curve[] { Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), Line.CreateBound(new XYZ(0, 10, 0), new XYZ(20, 10, 0)) },
                "KL1", "KL1", new TMPoint(300 * Mm, 600 * Mm), 0, new[] { new TMPoint(0, 0), new TMPoint(250 * Mm, 500 * Mm) }, new[] { 0.0, 0.0 });

            // The returned count must equal the number of beams placed, here two.
            Assert.Equal(2, new BeamModeling().StartGengrate(s.UiApp, beams));

            List<FamilyInstance> made = All<FamilyInstance>(s);
            // Type names join the beam name and its section in mm as width*height.
            Assert.Equal(new[] { "KL1-250*500", "KL1-300*600" }, made.Select(b => b.Symbol.Name).OrderBy(n => n));
            FamilyInstance first = made.Single(b => b.Symbol.Name == "KL1-300*600");
            // The second added parameter carries the 600 mm section height.
            Assert.Equal(600 * Mm, first.Symbol.LookupParameter("戮").AsDouble(), 6);
            Assert.Equal(20, ((LocationCurve)first.Location).Curve.Length, 6);
        }

        [Fact]
        public void Beams_WithAnInPlaceOffset_SitAtThatOffset()
        {
            var s = new StandIn();
            FamilySymbol template = s.Symbol(BuiltInCategory.OST_StructuralFraming, InstanceBuilder.beamFamilyTemplateName, "默认");
            template.AddParameter("哴", StorageType.Double);
            template.AddParameter("戮", StorageType.Double);
            // The shared offset is in metres; the second beam's in-place offset (in feet) overrides it.
            var beams = new BeamsParam(new Curve[] { Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), Line.CreateBound(new XYZ(0, 10, 0), new XYZ(20, 10, 0)) },
                "KL1", "KL1", new TMPoint(300 * Mm, 600 * Mm), -0.1, new[] { new TMPoint(0, 0), new TMPoint(0, 0) }, new[] { 0.0, -500 * Mm });

            Assert.Equal(2, new BeamModeling().StartGengrate(s.UiApp, beams));

            // The start level offset, as the modeling sets it.
            List<double> offsets = All<FamilyInstance>(s).Select(b => b.get_Parameter((BuiltInParameter)(-1001571)).AsDouble()).OrderBy(o => o).ToList();
            // Sorted ascending: the second beam's own -500 mm comes first, and the shared -0.1 m
            // gives -100 mm for the first beam.
            Assert.Equal(-500 * Mm, offsets[0], 6);
            Assert.Equal(-100 * Mm, offsets[1], 6);
        }

        [Fact]
        public void Floors_OfATypeNamedInMm_GetATypeOfTheNewThickness()
        {
            var s = new StandIn();
            // The type name ends in 150mm, matching the thickness the type already has.
            FloorType type = s.Doc.AddElement(new FloorType(s.Doc) { Name = "现浇板150mm" });
            type.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).Set(150 * Mm);
            var outline = new CurveArray();
            foreach (Curve c in StandIn.Rectangle(0, 0, 20, 20)) outline.Append(c);

            // Asking for 180 mm from the 150mm type yields a new type whose name is the old name
            // with 180mm appended.
            List<Floor> made = new FloorModeling().StartGengrate(s.UiApp, new List<CurveArray> { outline }, "楼板", "现浇板150mm", 0, 180, true, out string name);

            Assert.Equal("现浇板150mm180mm", name);
            Assert.Equal(name, made.Single().FloorType.Name);
        }

        [Fact]
        public void DoorsAndWindows_GoIntoTheWallsAtTheirPoints()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙", 0.66), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            s.Symbol(BuiltInCategory.OST_Doors, "单扇门", "M1021");
            // Two points lie on the wall from (0,0) to (20,0), and (5,30) lies away from it.
            var doors = new DoorWindowsParam("M1021", "门", "单扇门vsM1021", new[] { new XYZ(5, 0, 0), new XYZ(15, 0, 0), new XYZ(5, 30, 0) },
                new TMPoint(2100 * Mm, 1000 * Mm), 0, false, new[] { 1, 0, 0 }, new[] { 0, 0, 0 }, new[] { 0, 0, 0 });

            // Three points go in but only two doors are placed, because the point with no wall is
            // skipped; the returned count is the number placed.
            Assert.Equal(2, new DoorWindowModeling().StartGengrate(s.UiApp, doors, 3));

            List<FamilyInstance> made = All<FamilyInstance>(s);
            Assert.Equal(2, made.Count);
            Assert.All(made, d => Assert.Same(wall, d.Host));
            Assert.Equal("M1021", made[0].Symbol.Name);
            // The 1 in the first flag array shows up as a flipped facing on the first door, and
            // the 0 leaves the second door unflipped.
            Assert.True(made[0].FacingFlipped);
            Assert.False(made[1].FacingFlipped);
        }

        [Fact]
        public void DoorsAndWindows_OfANameNoTypeCanTake_AreNotPlaced()
        {
            var s = new StandIn();
            s.Wall(s.WallType("砖墙", 0.66), new XYZ(0, 0, 0), new XYZ(20, 0, 0));
            s.Symbol(BuiltInCategory.OST_Doors, "单扇门", "M1021");
            // M:1021 contains a colon, which Revit does not accept in a type name, so no door is
            // expected to be placed.
            var doors = new DoorWindowsParam("M:1021", "门", "单扇门", new[] { new XYZ(5, 0, 0) },
                new TMPoint(2100 * Mm, 1000 * Mm), 0, true, new[] { 0 }, new[] { 0 }, new[] { 0 });

            // Runs on a task with a 30 second wait, so that a modeling call which never returns
            // fails the test instead of hanging the run.
            var run = System.Threading.Tasks.Task.Run(() => new DoorWindowModeling().StartGengrate(s.UiApp, doors, 1));

            Assert.True(run.Wait(System.TimeSpan.FromSeconds(30)));
            Assert.Equal(0, run.Result);
        }
    }
}
