using System;
using System.IO;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.AdditionRoomInfo;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// The room information command: shared parameters from the system database, then room names
    /// and numbers. The product folder is the test's own (given as an absolute product path), where
    /// the build puts LibData.
    /// </summary>
    public class AdditionRoomInfoTests
    {
        private static readonly string Product = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void AddShareParam_BindsTheRoomParametersToDoorsWindowsWallsAndFloors()
        {
            Directory.CreateDirectory(Path.Combine(Product, "System"));
            var model = new RoomModel();

            new AddShareParam().AddShareParamData(model.Doc, Product);

            Assert.True(File.Exists(model.Doc.Application.SharedParametersFilename));
            Assert.NotNull(model.Walls[0].LookupParameter(AddRoomInfo.RoomName));
            Assert.NotNull(model.Walls[0].LookupParameter(AddRoomInfo.RoomNum));
            Assert.Null(model.Room.LookupParameter(AddRoomInfo.RoomName));
        }
    }
}
