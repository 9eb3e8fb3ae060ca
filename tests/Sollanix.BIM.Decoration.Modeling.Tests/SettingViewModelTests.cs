using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// What the setting dialogs' OK hands the builders: each chosen layer's builder by its key,
    /// with the room put first, as the dialog's model generation does.
    /// </summary>
    public class SettingViewModelTests
    {
        private class RoomDecoration : RoomDecorationSettingViewModel
        {
            public RoomDecoration(Document doc, IList<Reference> rooms) : base(doc, rooms, true) { }

            public Dictionary<object, object[]> Map()
            {
                InitModelingNameParamMap();
                return ModelingNameParamMap;
            }
        }

        private class Plastering : PlasteringSettingViewModel
        {
            public Plastering(Document doc, IList<Reference> rooms) : base(doc, rooms, true) { }

            public Dictionary<object, object[]> Map()
            {
                InitModelingNameParamMap();
                return ModelingNameParamMap;
            }
        }

        private static void BuildAll(RoomModel model, Dictionary<object, object[]> map)
        {
            foreach (var entry in map)
            {
                ((DecoratedModelBuilderBaseClass)entry.Key).BuildModel(new object[] { model.Room }.Concat(entry.Value).ToArray());
            }
        }

        [Fact]
        public void RoomDecoration_BuildsWallsCeilingFloorAndSkirtingOfTheChosenTypes()
        {
            var model = new RoomModel();
            ElementType skirting = model.AddSkirtingType();
            var viewModel = new RoomDecoration(model.Doc, new[] { new Reference(model.Room) })
            {
                SelectedBuildingFaceWallType = model.FinishWallType,
                SelectedFloorSurfaceType = model.FinishFloorType,
                SelectedHangCeilingSurfaceType = model.FinishFloorType,
                AltitudeDeviation = 50,
            };

            BuildAll(model, viewModel.Map());

            Assert.Equal(4, model.Added<Wall>(model.FinishWallType).Count);
            Assert.Equal(new[] { 50.0, 2530.0 }, model.Added<Floor>(model.FinishFloorType).Select(f => System.Math.Round(f.get_BoundingBox(null).Max.Z / RoomModel.Mm)).OrderBy(z => z));
            Assert.Equal(4, model.Added<WallSweep>(skirting).Count);
        }

        [Fact]
        public void Plastering_BuildsAtTheDoorWindowBeamAndSlab()
        {
            var model = new RoomModel();
            var viewModel = new Plastering(model.Doc, new[] { new Reference(model.Room) })
            {
                SelectedDoorInnerSurfaceType = model.FinishWallType, SelectedDoorOuterSurfaceType = model.FinishWallType,
                SelectedWinInnerSurfaceType = model.FinishWallType, SelectedWinOuterSurfaceType = model.FinishWallType,
                SelectedBeamSideSurfaceType = model.FinishWallType,
            };

            BuildAll(model, viewModel.Map());

            Assert.Equal(4 + 4 + 2, model.Added<Wall>(model.FinishWallType).Count);
            Assert.Equal(1 + 2 + 2, model.Added<Floor>(model.FinishFloorType).Count);
        }
    }
}
