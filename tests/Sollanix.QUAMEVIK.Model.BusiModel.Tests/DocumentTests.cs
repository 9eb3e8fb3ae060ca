/*
 * Drives the business document manager against an in-memory Revit document kept in a per-test
 * temporary folder. DocumentManager holds one open StandardDocument in static state, so each test
 * opens a model and works through DocumentManager.StdDocument. Dispose closes that document before
 * the folder is deleted. Floors share one floor type, and Assign gives an element a template id
 * and regroups it into summaries by template and character values. Saving writes a data file next
 * to the model, and reopening reads it back into a new StandardDocument with the same ids, guid
 * and summary links.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.Model.Base.Item;
using Sollanix.QUAMEVIK.Model.BusiModel.Data;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;
using Xunit;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Tests
{
    /// <summary>
    /// The business document of a stand-in Revit model: opened with its databases, elements grouped into summaries,
    /// saved beside the model and opened again.
    /// </summary>
    public class DocumentTests : IDisposable
    {
        /// <summary>
        /// Each test class instance gets its own Guid-named folder, so saved data from one test
        /// does not reach another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Document rvt = new Document();
        private readonly ElementType floorType;

        public DocumentTests()
        {
            Directory.CreateDirectory(folder);
            // The model path decides where the data is saved and which name the reopened document
            // shows: the file name without .rvt.
            rvt.PathName = Path.Combine(folder, "住宅.rvt");
            // Both parameters sit on the type, so every floor made by Floor reads its type name
            // and thickness from here.
            floorType = rvt.AddElement(new ElementType(rvt) { Name = "石材楼面", FamilyName = "楼板" });
            floorType.AddParameter("类型名称", StorageType.String).Set("石材楼面");
            floorType.AddParameter("默认的厚度", StorageType.Double).Set(20.0);
        }

        public void Dispose()
        {
            // Close comes first, so the static manager drops this model before the next test opens
            // another one.
            DocumentManager.Close();
            Directory.Delete(folder, true);
        }

        private Element Floor(string material)
        {
            // Every floor has the same category, name and type; only the material parameter added
            // below tells them apart.
            var floor = rvt.AddElement(new Element(rvt) { Category = new Category(BuiltInCategory.OST_Floors, "楼板"), Name = "石材楼面", TypeId = floorType.Id });
            floor.AddParameter("材质", StorageType.String).Set(material);
            return floor;
        }

        // What the program does when an element is given a template: its characters and quantities are taken from the
        // template, then it joins the summary of its template and character values.
        private static StandardElementItem Assign(Element element, int modelItemId)
        {
            StandardDocument std = DocumentManager.StdDocument;
            // An element that already has an item is reused, so assigning it again updates the
            // same item and its summary membership instead of adding a second item.
            StandardElementItem item = std.GetElement(element.Id.IntegerValue) ?? std.ElementList.AddElement(element);
            item.ModelItemId = modelItemId;
            item.AfterModelItemIdChanged();
            std.SummaryList.UpdateSummary(item);
            return item;
        }

        [Fact]
        public void DocumentGroupsElementsAndIsSavedAndReopened()
        {
            Assert.True(DocumentManager.Open(rvt, new UIDocument(rvt), DataControlTests.Product));
            StandardDocument std = DocumentManager.StdDocument;
            // The four quantity templates come from DataControlTests.Product.
            Assert.Equal(4, std.QtyCalcModelItemList.Count);

            StandardElementItem a = Assign(Floor("石材"), 2), b = Assign(Floor("石材"), 2), c = Assign(Floor("涂料"), 2), d = Assign(Floor("石材"), 1);
            // a and b share template 2 and a material; c differs in material and d in template, so
            // four items make three summaries.
            Assert.Equal(3, std.SummaryList.Count);
            Assert.Equal(a.SummaryItemID, b.SummaryItemID);
            Assert.NotEqual(a.SummaryItemID, c.SummaryItemID);
            Assert.NotEqual(a.SummaryItemID, d.SummaryItemID);
            // The thickness is mapped to the first of its parameter names that the element has.
            Assert.Equal(new[] { "石材楼面", "石材", "20" }, a.CharacterItems.Cast<CharacterItem>().Select(i => i.Value));
            Assert.Equal("默认的厚度", ((CharacterItem)a.CharacterItems[2]).Expr);
            Assert.Equal(new[] { "面积", "体积" }, a.CalculatorItems.GetNameStrList());
            Assert.Equal("m3", a.GetUnitByCalcItemName("体积"));

            // Save writes the data file and clears HasChange. Close then drops the document, so
            // the next Open has to read from disk.
            Assert.True(DocumentManager.Save());
            Assert.False(std.HasChange);
            DocumentManager.Close();

            Assert.True(DocumentManager.Open(rvt, new UIDocument(rvt), DataControlTests.Product));
            StandardDocument reopened = DocumentManager.StdDocument;
            // The reopened document is a new object, with the same guid, the name taken from the
            // model file, and the saved summary links.
            Assert.NotSame(std, reopened);
            Assert.Equal(std.DocGuid, reopened.DocGuid);
            Assert.Equal("住宅", reopened.Name);
            SummaryItem summary = reopened.SummaryList.GetSummaryItemById(a.SummaryItemID);
            // The summary lists a and then b, in the order they joined.
            Assert.Equal(new[] { a.ID, b.ID }, summary.RelatedElementItems.Select(i => i.ID));
            Assert.Equal("石材", summary.CharacterItemList.GetParamValueByName("材质"));
            // GetSummaryItemObj returns the same summary object that was found by id.
            Assert.Same(summary, reopened.GetElement(b.ID).GetSummaryItemObj());
            // New ids go on from the saved counter.
            Assert.True(reopened.GetUniqeID() > d.SummaryItemID);
        }

        [Fact]
        public void ElementLeavesItsSummaryWhenItsTemplateOrValuesChange()
        {
            DocumentManager.Open(rvt, new UIDocument(rvt), DataControlTests.Product);
            Element floor = Floor("石材");
            StandardElementItem a = Assign(floor, 2), b = Assign(Floor("石材"), 2);

            // Changing the material alone doesn't regroup the element; the second Assign does.
            floor.LookupParameter("材质").Set("涂料");
            Assign(floor, 2);
            // a now sits in its own summary, and b's summary lists only b.
            Assert.NotEqual(a.SummaryItemID, b.SummaryItemID);
            Assert.Equal(new[] { b.ID }, b.GetSummaryItemObj().RelatedElementIDList);

            // Template id 0 takes the element out of every summary and leaves SummaryItemID at -1.
            Assign(floor, 0);
            Assert.Equal(-1, a.SummaryItemID);
        }

        [Fact]
        public void SecondModelWithoutDataIsSavedBesideItself()
        {
            DocumentManager.Open(rvt, new UIDocument(rvt), DataControlTests.Product);
            // This model's data is saved first; the second Open then switches the manager to a
            // model that has no data of its own.
            Assert.True(DocumentManager.Save());

            var other = new Document { PathName = Path.Combine(folder, "办公楼.rvt") };
            Assert.True(DocumentManager.Open(other, new UIDocument(other), DataControlTests.Product));
            Assert.True(DocumentManager.Save());
            // The data goes into a folder named after the model file, placed beside it, with
            // Data/data.mgdat inside.
            Assert.True(File.Exists(Path.Combine(folder, "办公楼", "Data", "data.mgdat")));
        }

        [Fact]
        public void FamilyDocumentsAndUnsavedModelsGetNoStoredData()
        {
            // A family document is refused and leaves no StdDocument open.
            Assert.False(DocumentManager.Open(new Document { IsFamilyDocument = true }, null, DataControlTests.Product));
            Assert.Null(DocumentManager.StdDocument);

            var unsaved = new Document();
            // A model with no path still opens, but Save fails and the change flag stays set, so
            // the pending change is still reported.
            Assert.True(DocumentManager.Open(unsaved, new UIDocument(unsaved), DataControlTests.Product));
            DocumentManager.StdDocument.HasChange = true;
            Assert.False(DocumentManager.Save());
            Assert.True(DocumentManager.StdDocument.HasChange);
        }
    }
}
