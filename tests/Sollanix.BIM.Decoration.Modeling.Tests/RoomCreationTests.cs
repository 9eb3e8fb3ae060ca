/*
 * Creates a room in the empty wall circuit of a chosen level and skips circuits smaller than the
 * minimum area.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    public class RoomCreationTests
    {
        [Fact]
        public void CreateRoom_FillsTheEmptyCircuitOfTheLevel_WhenItIsLargeEnough()
        {
            var model = new RoomModel();
            model.Doc.Delete(model.Room.Id);
            var viewModel = new RoomCreationSettingViewModel(model.Doc);
            Assert.Equal(new[] { "F1", "F2" }, viewModel.Levels);

            // The circuit inside the 200 mm walls is 5.8 m by 3.8 m, or 22.04 m², so a minimum of
            // 23 rejects it and 22 accepts it.
            viewModel.MinRoomArea = 23;
            viewModel.CreateRoom(new List<object> { "F1" });
            Assert.Empty(new FilteredElementCollector(model.Doc).OfClass(typeof(SpatialElement)).OfType<Room>());

            viewModel.MinRoomArea = 22;
            viewModel.CreateRoom(new List<object> { "F1" });
            Room room = new FilteredElementCollector(model.Doc).OfClass(typeof(SpatialElement)).OfType<Room>().Single();
            Assert.Equal("房间", room.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            // The new room reaches up to the level above F1.
            Assert.Equal(model.Level1.Id, room.UpperLimit.Id);
        }
    }
}
