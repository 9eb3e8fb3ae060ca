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
        public void Floor_LaysTheRoomOutlineAtTheOffset()
        {
            var model = new RoomModel();
            Build("楼板楼板", model.Room, model.FinishFloorType, model.Doc, 50.0);

            Floor floor = model.Added<Floor>(model.FinishFloorType).Single();
            BoundingBoxXYZ box = floor.get_BoundingBox(null);
            Assert.Equal(50 * RoomModel.Mm, box.Max.Z, 6);
            Assert.Equal(30 * RoomModel.Mm, box.Max.Z - box.Min.Z, 6);
            Assert.Equal(100 * RoomModel.Mm, box.Min.X, 6);
            Assert.Equal(5900 * RoomModel.Mm, box.Max.X, 6);
        }

        [Fact]
        public void Ceiling_HangsTheRoomOutlineAtTheHeightInMetres()
        {
            var model = new RoomModel();
            Build("吊顶吊顶", model.Room, model.FinishFloorType, model.Doc, 2.5);

            BoundingBoxXYZ box = model.Added<Floor>(model.FinishFloorType).Single().get_BoundingBox(null);
            Assert.Equal(2500 * RoomModel.Mm, box.Min.Z, 6);
            Assert.Equal(3800 * RoomModel.Mm, box.Max.Y - box.Min.Y, 6);
        }

        [Fact]
        public void WallSurface_LinesEachBoundaryWallUpToTheHeight()
        {
            var model = new RoomModel();
            Build("装饰墙建筑墙表层", model.Room, model.FinishWallType, model.Doc, 2.5, 0.0);

            var finishes = model.Added<Wall>(model.FinishWallType);
            Assert.Equal(4, finishes.Count);
            foreach (Wall wall in finishes)
            {
                BoundingBoxXYZ box = wall.get_BoundingBox(null);
                Assert.Equal(2500 * RoomModel.Mm, box.Max.Z, 6);
            }
        }
    
        [Fact]
        public void ColumnSurface_WrapsAColumnStandingInTheRoom()
        {
            var model = new RoomModel();
            model.AddColumn(RoomModel.P(1000, 1000, 0), 400);
            Build("装饰墙柱结构墙表层", model.Room, model.FinishWallType, model.Doc, 2.5, 0.0);

            Assert.Equal(4, model.Added<Wall>(model.FinishWallType).Count);
        }

        [Fact]
        public void DoorPlaster_LinesTheDoorOpening()
        {
            var model = new RoomModel();
            Build("抹灰门", model.Room, model.FinishWallType, model.FinishWallType, model.FinishFloorType, model.Doc);

            Assert.Equal(4, model.Added<Wall>(model.FinishWallType).Count);
            Assert.Single(model.Added<Floor>(model.FinishFloorType));
        }

        [Fact]
        public void WindowPlaster_LinesTheWindowOpening()
        {
            var model = new RoomModel();
            Build("抹灰窗", model.Room, model.FinishWallType, model.FinishWallType, model.FinishFloorType, model.FinishFloorType, model.Doc);

            Assert.Equal(4, model.Added<Wall>(model.FinishWallType).Count);
            Assert.Equal(2, model.Added<Floor>(model.FinishFloorType).Count);
        }

        [Fact]
        public void BeamPlaster_CoversBothSidesOfTheBeam()
        {
            var model = new RoomModel();
            Build("抹灰梁", model.Room, model.FinishWallType, model.Doc);

            Assert.Equal(2, model.Added<Wall>(model.FinishWallType).Count);
        }

        [Fact]
        public void SlabPlaster_CoversTheSlabBottomInTheRoom()
        {
            var model = new RoomModel();
            Build("抹灰板", model.Room, model.FinishFloorType, model.Doc);

            var plaster = model.Added<Floor>(model.FinishFloorType).Select(f => f.get_BoundingBox(null)).ToList();
            Assert.Equal(2, plaster.Count);
            BoundingBoxXYZ under = plaster.Single(box => System.Math.Abs(box.Max.Z - 2880 * RoomModel.Mm) < 1e-6);
            Assert.Equal(5800 * RoomModel.Mm, under.Max.X - under.Min.X, 6);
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
        public void SkirtingByFamily_SweepsTheFinishWallsWithTheDefaultProfile()
        {
            var model = new RoomModel();
            ElementType skirting = model.AddSkirtingType();
            Build("装饰墙建筑墙表层", model.Room, model.FinishWallType, model.Doc, 2.5, 0.0);
            Build("踢脚载入族", model.Room, null, model.Doc, 0.0, 0.0);

            Assert.Equal(4, model.Added<WallSweep>(skirting).Count);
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
