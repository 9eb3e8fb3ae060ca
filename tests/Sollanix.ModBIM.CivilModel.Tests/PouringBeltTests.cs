/*
 * Runs GeneratePouringBelts with a split line at x = 5 ft, a width of 800, the name 后浇带 and 50 as
 * the last argument. It checks the belt pieces made across a wall, and across a wall together with
 * a floor.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    public class PouringBeltTests
    {
        private const double Mm = 1 / 304.8;

        [Fact]
        public void AWallCrossedByTheBeltLine_GetsAThickerBeltPieceAcrossIt()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            Line splitLine = Line.CreateBound(new XYZ(5, -5, 0), new XYZ(5, 5, 0));

            // The test expects one belt wall 800 mm long, centred on x = 5, whose type is 250 mm
            // wide, that is the wall's 200 mm plus the 50 passed.
            List<Element> belts = new PouringBeltModeling().GeneratePouringBelts(new List<Element> { wall }, splitLine, null, null, 800, "后浇带", 50);

            Wall belt = Assert.IsType<Wall>(Assert.Single(belts));
            Curve curve = ((LocationCurve)belt.Location).Curve;
            Assert.Equal(800 * Mm, curve.Length, 6);
            Assert.Equal(5, (curve.GetEndPoint(0).X + curve.GetEndPoint(1).X) / 2, 6);
            Assert.EndsWith("-后浇带", belt.WallType.Name);
            Assert.Equal(250 * Mm, belt.WallType.Width, 6);
        }

        [Fact]
        public void ABeltLineAcrossAWallAndAFloor_GivesTheFloorItsBeltStripToo()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙200", 200 * Mm), new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            // The floor starts at y = 1, so the wall along y = 0 lies outside it; the split line
            // runs from y = -5 to 15 and crosses both.
            Floor floor = s.Floor(0, 1, 10, 10);
            Line splitLine = Line.CreateBound(new XYZ(5, -5, 0), new XYZ(5, 15, 0));

            List<Element> belts = new PouringBeltModeling().GeneratePouringBelts(new List<Element> { wall, floor }, splitLine, null, null, 800, "后浇带", 50);

            Assert.IsType<Wall>(belts.First());
            Floor belt = Assert.IsType<Floor>(belts.Last());
            // The belt floor type name is the source floor type's name, 楼板0.5, with the suffix
            // appended.
            Assert.Equal("楼板0.5-后浇带", belt.FloorType.Name);
            // The strip between the lines, 400 each side of x = 5 ft.
            BoundingBoxXYZ box = Assert.Single(belts.OfType<Floor>()).get_BoundingBox(null);
            Assert.Equal(5 - 400 * Mm, box.Min.X, 6);
            Assert.Equal(5 + 400 * Mm, box.Max.X, 6);
        }
    }
}
