using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.AdditionRoomInfo;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// The room information command: shared parameters from the system database, then room names
    /// and numbers. The product folder is the test's own (given as an absolute product path), where
    /// the build puts LibData and System.
    /// </summary>
    public class AdditionRoomInfoTests
    {
        private static readonly string Product = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void AddShareParam_BindsTheRoomParametersToDoorsWindowsWallsAndFloors()
        {
            Directory.CreateDirectory(Path.Combine(Product, "System"));
            File.Delete(Path.Combine(Product, "System", "SharedParameterDef.txt"));
            var model = new RoomModel();

            new AddShareParam().AddShareParamData(model.Doc, Product);

            Assert.True(File.Exists(model.Doc.Application.SharedParametersFilename));
            Assert.NotNull(model.Walls[0].LookupParameter(AddRoomInfo.RoomName));
            Assert.NotNull(model.Walls[0].LookupParameter(AddRoomInfo.RoomNum));
            Assert.Null(model.Room.LookupParameter(AddRoomInfo.RoomName));
            var definition = model.Doc.Application.OpenSharedParameterFile().Groups.Cast<DefinitionGroup>()
                .SelectMany(g => g.Definitions.Cast<ExternalDefinition>()).First(d => d.Name == AddRoomInfo.RoomName);
            Assert.True(definition.UserModifiable);
        }
    
        [Fact]
        public void AddRoomInfo_NamesAndNumbersTheFinishesInTheRoom()
        {
            var model = new RoomModel();
            new AddShareParam().AddShareParamData(model.Doc, Product);
            Wall finish = Wall.Create(model.Doc, Line.CreateBound(RoomModel.P(110, 100, 0), RoomModel.P(110, 3900, 0)),
                model.FinishWallType.Id, model.Level0.Id, 2500 * RoomModel.Mm, 0, false, false);
            // Finishes do not bound rooms.
            finish.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(0);

            var roomInfo = new AddRoomInfo();
            // What AddRoomNameAndNum does before it opens its progress window and walks the rooms.
            typeof(AddRoomInfo).GetField("document", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(roomInfo, model.Doc);
            roomInfo.GetInterElement(model.Room, new List<Element>());

            Assert.Equal("卧室", finish.LookupParameter(AddRoomInfo.RoomName).AsString());
            Assert.Equal("101", finish.LookupParameter(AddRoomInfo.RoomNum).AsString());
            Assert.Null(model.Walls[0].LookupParameter(AddRoomInfo.RoomName).AsString());
        }
    }
}
