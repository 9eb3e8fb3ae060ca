/*
 * Builds the room decoration request from the dialog's items and checks that nothing is modelled
 * until Revit raises Idling. At that point the external event passes the request to the handler.
 * The item names are asserted in dialog order.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.ExternalEvent;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// Decoration by room: the dialog's items (one per boundary wall, then ceiling and floor) go as
    /// one request through the handler's external event to the room decoration builder.
    /// </summary>
    public class RoomDecorationRequestTests
    {
        private class ByRoom : BasedRoomDecorationViewModel
        {
            /// <summary>
            /// Exposes the protected Modeling step; the document is taken from the room.
            /// </summary>
            public ByRoom(Room room, UIApplication app, RequestHandler handler, Autodesk.Revit.UI.ExternalEvent exEvent)
                : base(room, app, room.Document, handler, exEvent) { }

            public void Apply() => Modeling();
        }

        [Fact]
        public void ByRoom_LayersTheChosenWallAndTheFloorWhenRevitRunsTheRequest()
        {
            var model = new RoomModel();
            var app = new UIApplication(model.Doc.Application) { ActiveUIDocument = model.UiDoc };
            var handler = new RequestHandler();
            var viewModel = new ByRoom(model.Room, app, handler, Autodesk.Revit.UI.ExternalEvent.Create(handler));
            Assert.Equal(new[] { "立面1", "立面2", "立面3", "立面4", "天花板", "地板" }, viewModel.RoomBoundElements.Select(e => e.ElementName));
            var wall = viewModel.RoomBoundElements[0];
            // Only the first wall item and the floor item get layers. The wall layer runs between
            // F1 and F2, and the floor is placed from F1.
            wall.TechnologyItemList = new List<TechnologyItem> { ProcessViewModelTests.Layer(model.Doc, "乳胶漆", 10) };
            wall.BaseLevel = model.Level0;
            wall.TopLevel = model.Level1;
            var floor = viewModel.RoomBoundElements.Single(e => e.ElementName == "地板");
            floor.TechnologyItemList = new List<TechnologyItem> { ProcessViewModelTests.Layer(model.Doc, "地砖", 30) };
            floor.BaseLevel = model.Level0;

            viewModel.Apply();
            // Modeling only queues the request; the pending flag shows that nothing has run yet.
            Assert.True(handler.Request.HasUnSolvedRequest());
            // Raising Idling lets the external event hand the queued request to the handler, which
            // clears it.
            app.RaiseIdling();

            Assert.False(handler.Request.HasUnSolvedRequest());
            WallType paint = new FilteredElementCollector(model.Doc).OfClass(typeof(WallType)).Cast<WallType>().Single(t => t.Name == "乳胶漆");
            // The wall type made for the layer takes the layer's 10 mm as its width.
            Assert.Equal(10 * RoomModel.Mm, paint.Width, 6);
            Wall layer = model.Added<Wall>(paint).Single();
            // The first item stands for one of the room's own boundary walls.
            Assert.Contains(model.Doc.GetElement(wall.ElementId), model.Walls);
            FloorType tile = new FilteredElementCollector(model.Doc).OfClass(typeof(FloorType)).Cast<FloorType>().Single(t => t.Name == "地砖");
            Assert.Single(model.Added<Floor>(tile));
        }
    }
}
