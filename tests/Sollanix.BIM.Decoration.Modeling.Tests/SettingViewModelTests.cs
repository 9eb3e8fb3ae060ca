/*
 * Takes the builder-to-parameters map that each setting view model fills for its OK button, runs
 * every builder on the room and measures what was added. The map's keys are builder objects. Its
 * values are the dialog's parameters without the room, which BuildAll puts in front.
 */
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
            /// <summary>
            /// Exposes the protected map so the test can build it without showing the dialog.
            /// </summary>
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

        /// <summary>
        /// Each entry runs in its own BuildModel call, with the room prepended to that entry's
        /// values.
        /// </summary>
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
            // The skirting sweeps are counted by this type.
            ElementType skirting = model.AddSkirtingType();
            var viewModel = new RoomDecoration(model.Doc, new[] { new Reference(model.Room) })
            {
                SelectedBuildingFaceWallType = model.FinishWallType,
                SelectedFloorSurfaceType = model.FinishFloorType,
                SelectedHangCeilingSurfaceType = model.FinishFloorType,
                AltitudeDeviation = 50,
            };

            BuildAll(model, viewModel.Map());

            // Each boundary wall lined up to the wall height, 2.5 m.
            var walls = model.Added<Wall>(model.FinishWallType);
            Assert.Equal(4, walls.Count);
            Assert.All(walls, wall => Assert.Equal(2500 * RoomModel.Mm, wall.get_BoundingBox(null).Max.Z, 6));
            // Worked: the floor layer's top sits at the 50 offset. The ceiling, 30 thick, has its
            // bottom at 2500 and its top at 2530.
            Assert.Equal(new[] { 50.0, 2530.0 }, model.Added<Floor>(model.FinishFloorType).Select(f => System.Math.Round(f.get_BoundingBox(null).Max.Z / RoomModel.Mm)).OrderBy(z => z));
            // The floor lays the room outline at the offset; the ceiling hangs it at its height.
            BoundingBoxXYZ[] boxes = model.Added<Floor>(model.FinishFloorType).Select(f => f.get_BoundingBox(null)).OrderBy(b => b.Max.Z).ToArray();
            // The floor covers the area inside the 200 mm walls' faces, x 100 to 5900. The ceiling
            // spans the inside y range of 3800.
            Assert.Equal(new[] { 30.0, 100, 5900 }, new[] { boxes[0].Max.Z - boxes[0].Min.Z, boxes[0].Min.X, boxes[0].Max.X }.Select(v => System.Math.Round(v / RoomModel.Mm, 6)));
            Assert.Equal(2500 * RoomModel.Mm, boxes[1].Min.Z, 6);
            Assert.Equal(3800 * RoomModel.Mm, boxes[1].Max.Y - boxes[1].Min.Y, 6);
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

            // Walls and floors made so far, after the door, the window, the beam and the slab.
            var made = new List<int[]>();
            // Building one entry at a time lets each count show what that entry added on top of
            // the earlier ones.
            foreach (var entry in viewModel.Map())
            {
                BuildAll(model, new Dictionary<object, object[]> { { entry.Key, entry.Value } });
                made.Add(new[] { model.Added<Wall>(model.FinishWallType).Count, model.Added<Floor>(model.FinishFloorType).Count });
            }

            // Traced: the door adds 4 walls and 1 floor, the window 4 walls and 2 floors, the beam
            // 2 side walls and the slab 2 floors.
            Assert.Equal(new[] { new[] { 4, 1 }, new[] { 8, 3 }, new[] { 10, 3 }, new[] { 10, 5 } }, made);
            // The slab's plaster covers its bottom in the room.
            BoundingBoxXYZ under = model.Added<Floor>(model.FinishFloorType).Select(f => f.get_BoundingBox(null)).Single(box => System.Math.Abs(box.Max.Z - 2880 * RoomModel.Mm) < 1e-6);
            // The slab bottom is at 3000 - 120 = 2880. Its plaster spans the room's inside width,
            // 5900 - 100 = 5800.
            Assert.Equal(5800 * RoomModel.Mm, under.Max.X - under.Min.X, 6);
        }
    }
}
