/*
 * Links two empty .dwg files into the ground plan and checks how the drawing helper handles them.
 * While the files exist, it finds the link made from a given path and shows that link alone in the
 * plan. Once the files are deleted, it returns null for the path but still reports the old link's
 * id, so the link can be offered for deletion.
 */
using System.IO;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class LinkCadTests
    {
        [Fact]
        public void ADrawingLinkedAgain_IsShownAlone_OrOffersItsStaleLinksForDeletion()
        {
            var s = new StandIn();
            Autodesk.Revit.DB.View plan = s.UiApp.ActiveUIDocument.ActiveView;
            // Both files are written empty, and the helper calls below get only the first file's
            // path.
            string drawing = Path.Combine(Path.GetTempPath(), "平面图.dwg"), other = Path.Combine(Path.GetTempPath(), "基础图.dwg");
            File.WriteAllText(drawing, "");
            File.WriteAllText(other, "");
            s.Doc.Link(drawing, new DWGImportOptions(), plan, out ElementId linked);
            s.Doc.Link(other, new DWGImportOptions(), plan, out ElementId otherLinked);

            ImportInstance shown = CadRecognitionHelper.ShowLinkedImportInstance(s.Doc, drawing);
            Assert.Equal(linked, shown.Id);
            CadRecognitionHelper.OnlyShowCurrentImportIntance(s.UiApp.ActiveUIDocument, shown.Id);
            Assert.True(shown.Category.get_Visible(plan));
            Assert.False(s.Doc.GetElement(otherLinked).Category.get_Visible(plan));

            File.Delete(drawing);
            File.Delete(other);
            // The files are gone, so nothing is shown, yet CheckLinkedImportInstanceExistInfo
            // still lists the first link's id and not the other's.
            Assert.Null(CadRecognitionHelper.ShowLinkedImportInstance(s.Doc, drawing));
            Assert.Equal(new[] { linked }, CadRecognitionHelper.CheckLinkedImportInstanceExistInfo(s.Doc, drawing));
        }
    }
}
