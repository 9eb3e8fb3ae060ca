/*
 * Copies the levels and grids of a linked document into the host by invoking the view model's
 * private CopyLevels and CopyGrids, then checks elevations, names, the curved grid and the type
 * given to the straight grid. A grid whose type name exists in the host must get the host type of
 * that name. The test ends with GridTool.CreateGrid returning null for an arc passed as a straight
 * grid.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class ProjectReferenceTests
    {
        [Fact]
        public void ProjectReference_CopiesLevelsAndGridsOfTheLinkedProject_UnderTheTypesOfTheSameName()
        {
            var s = new StandIn();
            // A second host grid type, so grids[0] matching bubbles is not just the only type on
            // offer.
            s.Doc.AddElement(new GridType(s.Doc) { Name = "6.5mm 编号" });
            GridType bubbles = s.Doc.AddElement(new GridType(s.Doc) { Name = "双标头" });
            // An arc of radius 10 from 0 to 1.5 radians in the XY plane, used for the linked
            // curved grid and again in the last check.
            Arc arc = Arc.Create(XYZ.Zero, 10, 0, 1.5, XYZ.BasisX, XYZ.BasisY);

            var linked = new Document();
            var t = new Transaction(linked, "linked");
            t.Start();
            Level.Create(linked, 0).Name = "1F";
            Level.Create(linked, 12).Name = "2F";
            Grid one = Grid.Create(linked, Line.CreateBound(new XYZ(0, -10, 0), new XYZ(0, 30, 0)));
            one.Name = "1";
            Grid.Create(linked, arc).Name = "1/A";
            // Grid 1 gets a linked type whose name matches the host type bubbles, while the linked
            // type's own id means nothing in the host.
            one.ChangeTypeId(linked.AddElement(new GridType(linked) { Name = "双标头" }).Id);
            t.Commit();

            // The flags pick what is copied, and SelectedProject picks the document it comes from.
            var vm = new ProjectReferenceViewModel(new List<Document> { linked }, s.Doc) { NeedCopyLevel = true, NeedCopyGrid = true, SelectedProject = linked };
            // What OK does once the window has confirmed.
            foreach (var copy in new[] { "CopyLevels", "CopyGrids" })
                typeof(ProjectReferenceViewModel).GetMethod(copy, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

            // Elevations of 0 and 12, the linked levels' values, so levels keep their height.
            Assert.Equal(new[] { 0.0, 12.0 }, new FilteredElementCollector(s.Doc).OfClass(typeof(Level)).Cast<Level>().Select(l => l.Elevation).OrderBy(e => e));
            Grid[] grids = new FilteredElementCollector(s.Doc).OfClass(typeof(Grid)).Cast<Grid>().ToArray();
            Assert.Equal(new[] { "1", "1/A" }, grids.Select(g => g.Name));
            // grids[0] carries the host's type of the same name, not an id from the linked
            // document.
            Assert.Equal(bubbles.Id, grids[0].GetTypeId());
            Assert.True(grids[1].IsCurved);
            // An arc handed over as a straight grid makes none.
            Assert.Null(GridTool.CreateGrid(s.Doc, "B", false, arc, null));
        }
    }
}
