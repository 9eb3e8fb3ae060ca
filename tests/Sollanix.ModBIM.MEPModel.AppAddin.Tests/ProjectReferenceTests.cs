using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class ProjectReferenceTests
    {
        [Fact]
        public void ProjectReference_CopiesLevelsAndGridsOfTheLinkedProject()
        {
            var s = new StandIn();

            var linked = new Document();
            var t = new Transaction(linked, "linked");
            t.Start();
            Level.Create(linked, 0).Name = "1F";
            Level.Create(linked, 12).Name = "2F";
            Grid.Create(linked, Line.CreateBound(new XYZ(0, -10, 0), new XYZ(0, 30, 0))).Name = "1";
            t.Commit();

            var vm = new ProjectReferenceViewModel(new List<Document> { linked }, s.Doc) { NeedCopyLevel = true, NeedCopyGrid = true, SelectedProject = linked };
            // What OK does once the window has confirmed.
            foreach (var copy in new[] { "CopyLevels", "CopyGrids" })
                typeof(ProjectReferenceViewModel).GetMethod(copy, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

            Assert.Equal(new[] { 0.0, 12.0 }, new FilteredElementCollector(s.Doc).OfClass(typeof(Level)).Cast<Level>().Select(l => l.Elevation).OrderBy(e => e));
            Assert.Equal("1", new FilteredElementCollector(s.Doc).OfClass(typeof(Grid)).Cast<Grid>().Single().Name);
        }
    }
}
