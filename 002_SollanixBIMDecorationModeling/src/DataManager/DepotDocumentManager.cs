/*
 * Keeps one library document of materials and techniques for each open Revit document, stored in
 * the Raptor DB that DocumentManager exposes. Reading DepotDocument compares the cached Revit
 * document by reference with DocumentManager.RvtDocument and reloads when they differ, so
 * switching projects also switches the library document. Load registers a one-table view over
 * DepotDocument objects and fetches the single stored row. Save has DocumentManager save first,
 * then writes the library document under its DocGuid.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RaptorDB;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;

namespace Sollanix.BIM.Decoration.Modeling.DataManager
{
    /// <summary>
    /// 材料与工艺库文档管理类：Revit文档取自文档管理类，库文档存于其同一个Raptor Db中
    /// </summary>
    public static class DepotDocumentManager
    {
        /// <summary>
        /// The query in Load finds the view by this name, so the view's Name and the query must use
        /// the same text.
        /// </summary>
        private const string ViewName = "DepotDocumentView";

        private static DepotDocument depotDocument;

        /// <summary>
        /// The Revit document that depotDocument was loaded for; it is compared by reference, not
        /// by value equality.
        /// </summary>
        private static Document depotRvtDocument;

        /// <summary>
        /// 获取Revit文档
        /// </summary>
        public static Document RvtDocument => DocumentManager.RvtDocument;

        /// <summary>
        /// 获取UI文档
        /// </summary>
        public static UIDocument UiDocument => DocumentManager.UiDocument;

        /// <summary>
        /// 当前Revit文档的库文档：首次读取时从Raptor Db载入，没有则新建
        /// </summary>
        public static DepotDocument DepotDocument
        {
            get
            {
                // Reloads on first use and whenever DocumentManager now returns a different Revit
                // document object. For example, after the user opens another project, the old
                // project's library document is dropped.
                if (depotDocument == null || !ReferenceEquals(depotRvtDocument, RvtDocument))
                {
                    depotRvtDocument = RvtDocument;
                    // When there is no database, or not exactly one stored row, a new empty
                    // document is used; it exists only in memory until Save is called.
                    depotDocument = Load() ?? new DepotDocument();
                }
                return depotDocument;
            }
        }

        /// <summary>
        /// 保存库文档；未保存过的Revit工程没有数据目录，返回false
        /// </summary>
        public static bool Save(string defaultPath = "")
        {
            // Read through the property so the cache is refreshed for the current Revit document
            // before saving.
            DepotDocument document = DepotDocument;
            // DocumentManager.Save runs first and must return true. If it returns false, or there
            // is no database, the library document is not written.
            if (!DocumentManager.Save(defaultPath) || DocumentManager.RaptorDb == null)
            {
                return false;
            }
            // Stored under the document's DocGuid, which becomes the docid that Load later fetches
            // the object by.
            return DocumentManager.RaptorDb.Save(document.DocGuid, document);
        }

        private static DepotDocument Load()
        {
            RaptorDB.RaptorDB db = DocumentManager.RaptorDb;
            if (db == null)
            {
                return null;
            }
            // The view is registered on every load, before the query that uses it.
            db.RegisterView(new DepotDocumentView());
            var result = db.Query(ViewName);
            // Only exactly one row is accepted; zero rows or several rows both fall through to
            // null.
            if (result != null && result.Count == 1)
            {
                // The view row carries only the docid, and the full DepotDocument object is
                // fetched by that id.
                return db.Fetch<DepotDocument>(((RDBSchema)result.Rows[0]).docid);
            }
            return null;
        }

        /// <summary>
        /// 库文档视图行架构
        /// </summary>
        public class DepotDocumentRowSchema : RDBSchema
        {
        }

        /// <summary>
        /// 库文档视图
        /// </summary>
        private class DepotDocumentView : View<DepotDocument>
        {
            public DepotDocumentView()
            {
                Name = ViewName;
                // Makes this view the primary list for DepotDocument, so every saved DepotDocument
                // gets a row in it.
                isPrimaryList = true;
                isActive = true;
                Version = 1;
                Schema = typeof(DepotDocumentRowSchema);
                // Emits the whole document object into a row keyed by its docid.
                Mapper = (api, docid, doc) => api.EmitObject(docid, doc);
            }
        }
    }
}
