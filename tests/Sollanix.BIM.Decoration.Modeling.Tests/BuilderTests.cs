using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.Factory;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// Each builder the factory serves, by the key the setting view models pass, with the room
    /// first and then the values in the order the view models give them.
    /// </summary>
    public class BuilderTests
    {
        private static void Build(string key, params object[] values) =>
            DecorateModelBuilderFactory.GetInstance().GetBuilderByName(key).BuildModel(values);

        [Fact]
        public void ColumnSurface_WrapsAColumnStandingInTheRoom()
        {
            var model = new RoomModel();
            model.AddColumn(RoomModel.P(1000, 1000, 0), 400);
            Build("装饰墙柱结构墙表层", model.Room, model.FinishWallType, model.Doc, 2.5, 0.0);

            Assert.Equal(4, model.Added<Wall>(model.FinishWallType).Count);
        }

        [Fact]
        public void SkirtingAsWalls_RunsAlongTheBoundaryAtItsHeight()
        {
            var model = new RoomModel();
            Build("踢脚以墙绘制", model.Room, model.FinishWallType, model.FinishWallType, model.Doc, 100.0, 0.0, 0.0);

            var skirts = model.Added<Wall>(model.FinishWallType);
            Assert.NotEmpty(skirts);
            Assert.All(skirts, wall => Assert.Equal(100 * RoomModel.Mm, wall.get_BoundingBox(null).Max.Z, 6));
        }
    
        [Fact]
        public void WindowPlaster_PutsTheInnerTypeOnTheRoomSideOfEachJamb()
        {
            var model = new RoomModel();
            var outer = (WallType)model.FinishWallType.Duplicate("面层外20");
            Build("抹灰窗", model.Room, model.FinishWallType, outer, model.FinishFloorType, model.FinishFloorType, model.Doc);

            // The window sits in the north wall, whose room face is at y 3900 and centre line at y 4000.
            System.Func<Wall, double> y = wall => ((LocationCurve)wall.Location).Curve.Evaluate(0.5, true).Y / RoomModel.Mm;
            Assert.Equal(2, model.Added<Wall>(model.FinishWallType).Count);
            Assert.All(model.Added<Wall>(model.FinishWallType), wall => Assert.InRange(y(wall), 3900, 4000));
            Assert.All(model.Added<Wall>(outer), wall => Assert.InRange(y(wall), 4000, 4100));
        }

        [Fact]
        public void SkirtingWithAProfile_UsesTheSweepTypeOfThatProfile()
        {
            var model = new RoomModel();
            var family = model.Doc.AddElement(new Family(model.Doc) { Name = "踢脚轮廓" });
            var profile = model.Doc.AddElement(new FamilySymbol(model.Doc) { Name = "100", Family = family });
            ElementType skirting = model.AddSkirtingType();
            skirting.LookupParameter("轮廓").Set(profile.Id);
            // The sweeps run along the finish walls, here raised 50 mm off the floor.
            Build("装饰墙建筑墙表层", model.Room, model.FinishWallType, model.Doc, 2.5, 50.0);
            Build("踢脚载入族", model.Room, profile, model.Doc, 0.0, 0.0);

            var sweeps = model.Added<WallSweep>(skirting);
            Assert.Equal(4, sweeps.Count);
            // Above the floor they sit at the foot of their wall.
            Assert.All(sweeps, sweep => Assert.Equal(0, sweep.GetWallSweepInfo().Distance, 6));
        }

        [Fact]
        public void SlabPlaster_LayersEachPieceOfASlabTheRoomCutsInTwo_WithTheHoleInItsOwnPiece()
        {
            var model = new RoomModel();
            model.Doc.Delete(model.Slab.Id);
            // A U-shaped slab whose arms, joined south of the room, each cover one end of it; a shaft in the west arm.
            XYZ[] u = { RoomModel.P(0, -1000, 3000), RoomModel.P(6000, -1000, 3000), RoomModel.P(6000, 4000, 3000), RoomModel.P(4000, 4000, 3000),
                RoomModel.P(4000, -500, 3000), RoomModel.P(2000, -500, 3000), RoomModel.P(2000, 4000, 3000), RoomModel.P(0, 4000, 3000) };
            XYZ[] shaft = { RoomModel.P(800, 2800, 3000), RoomModel.P(1200, 2800, 3000), RoomModel.P(1200, 3200, 3000), RoomModel.P(800, 3200, 3000) };
            var outline = new CurveArray();
            foreach (XYZ[] loop in new[] { u, shaft })
                for (int i = 0; i < loop.Length; i++) outline.Append(Line.CreateBound(loop[i], loop[(i + 1) % loop.Length]));
            model.Doc.Create.NewFloor(outline, model.SlabType, model.Level1, true).get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(1);
            Build("抹灰板", model.Room, model.FinishFloorType, model.Doc);

            // Its top and its bottom each give a layer on either end of the room, 1900 wide.
            var layers = model.Added<Floor>(model.FinishFloorType);
            Assert.Equal(4, layers.Count);
            Assert.All(layers, floor => Assert.Equal(1900 * RoomModel.Mm, floor.get_BoundingBox(null).Max.X - floor.get_BoundingBox(null).Min.X, 6));
            var shafts = new FilteredElementCollector(model.Doc).OfClass(typeof(Opening)).Cast<Opening>().Where(o => layers.Contains(o.Host)).ToList();
            Assert.Equal(2, shafts.Count);
            Assert.All(shafts, o => Assert.True(o.Host.get_BoundingBox(null).Max.X < 2000 * RoomModel.Mm + 1e-6));
        }

        [Fact]
        public void UnknownKeyOrWrongValues_BuildNothing()
        {
            Assert.Null(DecorateModelBuilderFactory.GetInstance().GetBuilderByName("吊灯"));

            var model = new RoomModel();
            Build("装饰墙建筑墙表层", model.Room, model.FinishWallType, model.Doc, 2.5);
            Build("楼板楼板", model.Room, model.FinishFloorType, model.Doc, "50");

            Assert.Empty(model.Added<Wall>(model.FinishWallType));
            Assert.Empty(model.Added<Floor>(model.FinishFloorType));
        }
    }
}
