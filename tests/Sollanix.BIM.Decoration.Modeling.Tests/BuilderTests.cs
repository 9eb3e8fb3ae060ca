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
