/*
 * Checks that the material and technique libraries are written next to a saved model and read back
 * when the same path is opened again, and that saving fails for a model with no path.
 * DocumentManager and DepotDocumentManager are used only through static members, so each test
 * document is opened, edited and then closed before the next one is opened.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;
using Xunit;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// The material and technique libraries are kept with the model's design data, beside the model.
    /// </summary>
    public class DepotDocumentTests : IDisposable
    {
        /// <summary>
        /// A new folder under the temp path for each test instance, so one run's saved libraries
        /// cannot be read by another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            // Closing here as well keeps an open document from outliving a failed assertion;
            // deleting the folder also removes everything saved in it.
            DocumentManager.Close();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        private static void Open(Document rvt) =>
            Assert.True(DocumentManager.Open(rvt, new UIDocument(rvt), AppDomain.CurrentDomain.BaseDirectory));

        [Fact]
        public void Libraries_AreSavedWithTheModelAndReadBack_ButNotForAnUnsavedModel()
        {
            var unsaved = new Document();
            Open(unsaved);
            // A document with no path leaves no place beside it to keep the libraries, so Save
            // reports false.
            Assert.False(DepotDocumentManager.Save(""));
            DocumentManager.Close();

            Directory.CreateDirectory(folder);
            var rvt = new Document { PathName = Path.Combine(folder, "住宅.rvt") };
            Open(rvt);
            var paint = new MaterialDepot { MeterialNum = "M01", MaterialName = "乳胶漆", MaterialQualityId = 7, Thickness = 10 };
            DepotDocumentManager.DepotDocument.MaterialDepotList.Add(paint);
            var depot = new TechnologyDepot { TechnologyName = "内墙", SubClass = "涂料", TechnologyType = "垂直面" };
            depot.TechnologyList.Add(new TechnologyItem { MaterialDepot = paint, Thickness = 15, BottomOffset = 100 });
            DepotDocumentManager.DepotDocument.TechnologyDepotList.Add(depot);
            Assert.True(DepotDocumentManager.Save(""));
            DocumentManager.Close();

            Open(new Document { PathName = rvt.PathName });
            DepotDocument read = DepotDocumentManager.DepotDocument;
            Assert.Equal(7, read.GetMaterialDepot("M01", "乳胶漆").MaterialQualityId);
            TechnologyItem item = read.TechnologyDepotList.Single().TechnologyList.Single();
            Assert.Equal("乳胶漆", item.MaterialDepotName);
            Assert.Equal(15, item.Thickness);
            Assert.Equal(100, item.BottomOffset);
        }
    }
}
