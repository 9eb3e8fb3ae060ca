/*
 * Declares the RaptorDB view and its row schema that DocumentManager registers and queries by the
 * name StandardDocumentView to find the stored StandardDocument.
 */
using Sollanix.QUAMEVIK.Model.BusiModel.Data;
using RaptorDB;
using System;

namespace Sollanix.QUAMEVIK.Model.BusiModel.DataManager.RaptorView
{
    /// <summary>
    /// 标准文档视图
    /// </summary>
    public class StandardDocumentView : View<StandardDocument>
    {
        /// <summary>
        /// 实例化标准文档视图
        /// </summary>
        public StandardDocumentView()
        {
            // This name has to match the string DocumentManager passes to Query.
            Name = "StandardDocumentView";
            Description = "Standard Document View";
            isPrimaryList = true;
            isActive = true;
            BackgroundIndexing = true;
            Version = 1;
            TransactionMode = true;
            Schema = typeof(StandardDocumentViewRowSchema);

            // Each saved StandardDocument emits a single row of the whole object under its docid,
            // so a store holding one document gives the single row that Open expects.
            Mapper = (api, docid, doc) =>
              {
                  api.EmitObject(docid, doc);
              };
        }
    }

    /// <summary>
    /// 视图行架构 
    /// </summary>
    public class StandardDocumentViewRowSchema : RDBSchema
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name;
    }
}
