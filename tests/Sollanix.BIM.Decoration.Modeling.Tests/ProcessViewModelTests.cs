/*
 * Drives the vertical and horizontal technique view models straight to their modelling step and
 * measures the walls and floors they add. Each layer is a technique item whose material is a new
 * Material element. The view model names the new wall or floor type after that material, which is
 * how the tests find what was added. Vertical layers are placed half their thickness off the drawn
 * path, toward the picked point.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// Layers drawn from a technique: vertical ones as walls along drawn model lines on the picked
    /// side, between the current level and the next; horizontal ones as floors over the bottom of
    /// drawn floors, on the current level.
    /// </summary>
    public class ProcessViewModelTests
    {
        /// <summary>
        /// Exposes the protected Modeling step, given an empty technique list, the drawn path
        /// elements and the picked side point.
        /// </summary>
        private class Vertical : VerticalProcessViewModel
        {
            public Vertical(UIApplication app, List<Element> path, XYZ side) : base(app, app.ActiveUIDocument.Document, new List<TechnologyDepot>(), path, side) { }

            public void Apply() => Modeling();
        }

        /// <summary>
        /// The horizontal counterpart, for layers over drawn floors; its last base argument is left
        /// null.
        /// </summary>
        private class Horizontal : HorizontalProcessViewModel
        {
            public Horizontal(UIApplication app, List<Element> floors) : base(app, app.ActiveUIDocument.Document, new List<TechnologyDepot>(), floors, null) { }

            public void Apply() => Modeling();
        }

        /// <summary>
        /// Builds one layer of the given thickness in millimetres. Its MaterialQualityId is the
        /// integer id of a new Material with the same name. RoomDecorationRequestTests reuse this
        /// helper.
        /// </summary>
        internal static TechnologyItem Layer(Document doc, string name, double thickness) =>
            new TechnologyItem
            {
                MaterialDepot = new MaterialDepot { MaterialName = name, Thickness = thickness, MaterialQualityId = doc.AddElement(new Material(doc) { Name = name }).Id.IntegerValue },
            };

        private static UIApplication App(RoomModel model) =>
            new UIApplication(model.Doc.Application) { ActiveUIDocument = model.UiDoc };

        /// <summary>
        /// Single throws unless exactly one element of that kind has the name, so each test also
        /// proves that one type was made per material.
        /// </summary>
        private static T TypeNamed<T>(RoomModel model, string name) where T : Element =>
            new FilteredElementCollector(model.Doc).OfClass(typeof(T)).Cast<T>().Single(t => t.Name == name);

        [Fact]
        public void VerticalPath_WallsTheLayerOnThePickedSideBetweenTheLevels()
        {
            var model = new RoomModel();
            Element line = model.Doc.Create.NewModelCurve(Line.CreateBound(RoomModel.P(1000, 1000, 0), RoomModel.P(5000, 1000, 0)), SketchPlane.Create(model.Doc, model.Level0.Id));
            var viewModel = new Vertical(App(model), new List<Element> { line }, RoomModel.P(3000, 2000, 0));
            // The base is the current level, F1, and the top is the next level up, F2.
            Assert.Same(model.Level0, viewModel.BaseLevel);
            Assert.Same(model.Level1, viewModel.TopLevel);

            viewModel.TechnologyItemList.Add(Layer(model.Doc, "乳胶漆", 20));
            viewModel.Apply();

            Wall wall = model.Added<Wall>(TypeNamed<WallType>(model, "乳胶漆")).Single();
            Curve location = ((LocationCurve)wall.Location).Curve;
            // Worked: the path runs along y 1000 and the picked point is at y 2000, so the 20 mm
            // wall's centre line sits 10 mm toward it, at y 1010. Its top reaches F2 at 3000.
            Assert.Equal(1010 * RoomModel.Mm, location.GetEndPoint(0).Y, 6);
            Assert.Equal(20 * RoomModel.Mm, wall.Width, 6);
            Assert.Equal(3000 * RoomModel.Mm, wall.get_BoundingBox(null).Max.Z, 6);
        }

        [Fact]
        public void VerticalArcPath_WallsTheLayerOnThePickedSideUpToTheTopOffset()
        {
            var model = new RoomModel();
            // A half circle of radius 2000 about (3000, 1000), drawn from its east end round to its west end.
            Arc arc = Arc.Create(RoomModel.P(5000, 1000, 0), RoomModel.P(1000, 1000, 0), RoomModel.P(3000, 3000, 0));
            Element path = model.Doc.Create.NewModelCurve(arc, SketchPlane.Create(model.Doc, model.Level0.Id));
            var viewModel = new Vertical(App(model), new List<Element> { path }, RoomModel.P(3000, 2000, 0));
            TechnologyItem paint = Layer(model.Doc, "乳胶漆", 20);
            // A negative top offset lowers the top below F2: 3000 - 100 = 2900.
            paint.TopOffset = -100;
            viewModel.TechnologyItemList.Add(paint);

            viewModel.Apply();

            Wall wall = model.Added<Wall>(TypeNamed<WallType>(model, "乳胶漆")).Single();
            // Inside the arc, toward the picked point: 10 mm in from the path.
            Assert.Equal(1990 * RoomModel.Mm, ((Arc)((LocationCurve)wall.Location).Curve).Radius, 6);
            Assert.Equal(2900 * RoomModel.Mm, wall.get_BoundingBox(null).Max.Z, 6);
        }

        [Fact]
        public void HorizontalPath_FloorsTheDrawnOutlineAtTheLayerHeight()
        {
            var model = new RoomModel();
            var outline = new CurveArray();
            XYZ[] c = { RoomModel.P(1000, 1000, 0), RoomModel.P(2000, 1000, 0), RoomModel.P(2000, 2000, 0), RoomModel.P(1000, 2000, 0) };
            for (int i = 0; i < 4; i++) outline.Append(Line.CreateBound(c[i], c[(i + 1) % 4]));
            Element drawn = model.Doc.Create.NewFloor(outline, model.SlabType, model.Level0, false);
            var viewModel = new Horizontal(App(model), new List<Element> { drawn });
            TechnologyItem tile = Layer(model.Doc, "地砖", 30);
            // The layer top sits 50 above F1 and the 30 mm thickness lies below it, so the box
            // runs from 20 to 50. Its width matches the 1000-wide drawn outline.
            tile.HeighOffset = 50;
            viewModel.TechnologyItemList.Add(tile);

            viewModel.Apply();

            BoundingBoxXYZ box = model.Added<Floor>(TypeNamed<FloorType>(model, "地砖")).Single().get_BoundingBox(null);
            Assert.Equal(50 * RoomModel.Mm, box.Max.Z, 6);
            Assert.Equal(30 * RoomModel.Mm, box.Max.Z - box.Min.Z, 6);
            Assert.Equal(1000 * RoomModel.Mm, box.Max.X - box.Min.X, 6);
        }
    }
}
