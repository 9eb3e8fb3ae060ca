/*
 * Lists only rooms that have a location, by name.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    public class RoomFindTests
    {
        [Fact]
        public void RoomFind_ListsPlacedRoomsByName_AndSkipsUnplacedOnes()
        {
            var model = new RoomModel("厨房");
            var unplaced = model.Doc.Create.NewRoom(model.Level0, new UV(1, 1));
            // Clearing the location makes this second room unplaced, so it must be left out of the
            // list.
            unplaced.Location = null;

            var viewModel = new RoomFindViewModel(model.UiDoc);

            Assert.Equal(new[] { "厨房" }, viewModel.RoomItems.Select(item => item.RoomElement.Name));
        }
    }
}
