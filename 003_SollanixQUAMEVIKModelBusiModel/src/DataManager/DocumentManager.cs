/*
 * Holds, in static fields shared by every caller, the active Revit project, its UI document, the
 * StandardDocument of business data and the RaptorDB store that persists it. Open binds to a
 * project and loads the StandardDocument from a store kept in a folder beside the model file, or
 * starts an empty one when no data file is there. Save writes the StandardDocument back to the
 * store, opening a store first if none is open. Close shuts the store and clears the documents.
 * SaveAs optionally saves, then runs Close and Open so that the data is reloaded for the given
 * model.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.Model.BusiModel.Data;
using Sollanix.QUAMEVIK.Model.BusiModel.Helper;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager.RaptorView;
using Autodesk.Revit.UI;
using System.IO;

namespace Sollanix.QUAMEVIK.Model.BusiModel.DataManager
{
    /// <summary>
    /// 文档管理类
    /// </summary>
    public static class DocumentManager
    {
        private static Document rvtDocument = null;

        private static UIDocument uiDocument = null;

        private static StandardDocument stdDocument = null;

        private static RaptorDB.RaptorDB raptorDb = null;

        /// <summary>
        /// 获取UI文档
        /// </summary>
        public static UIDocument UiDocument
        {
            get
            {
                return uiDocument;
            }
        }

        /// <summary>
        /// 获取Revit文档
        /// </summary>
        public static Document RvtDocument
        {
            get
            {
                return rvtDocument;
            }
        }

        /// <summary>
        /// 获取标准文档
        /// </summary>
        public static StandardDocument StdDocument
        {
            get
            {
                return stdDocument;
            }
        }

        /// <summary>
        /// 获取Raptor Db
        /// </summary>
        public static RaptorDB.RaptorDB RaptorDb
        {
            get
            {
                return raptorDb;
            }

            set
            {
                raptorDb = value;
            }
        }

        /// <summary>
        /// 关闭当前打开的文档，打开一个新文档
        /// </summary>
        /// <param name="curRvtDoc">打开文档</param>
        /// <param name="curUiDocument">当前UIDocument</param>
        /// <param name="productFile">产品族文件</param>
        public static bool Open(Document curRvtDoc, UIDocument curUiDocument, string productFile)
        {
            // Family documents and invalid documents are refused before any static state is
            // touched.
            if (curRvtDoc.IsFamilyDocument || !curRvtDoc.IsValidObject)
            {
                return false;
            }
            else if (rvtDocument != null && rvtDocument.IsValidObject && rvtDocument.Equals(curRvtDoc))
            {
                // The same project is already bound, so it returns without reloading the store or
                // the StandardDocument.
                return true;
            }
            rvtDocument = curRvtDoc;
            uiDocument = curUiDocument;

            // The data folder is the model path without its extension, so a model at X\Tower.rvt
            // uses X\Tower; a model that was never saved has an empty PathName, so the path stays
            // empty and the existence check below fails.
            string rvtDirectory = string.Empty;
            if (!string.IsNullOrEmpty(curRvtDoc.PathName))
            {
                string folder = Path.GetDirectoryName(curRvtDoc.PathName);
                string name = Path.GetFileNameWithoutExtension(curRvtDoc.PathName);
                rvtDirectory = Path.Combine(folder, name);
            }

            bool exist = CheckDataFileExist(rvtDirectory);
            if (exist)
            {
                try
                {
                    if (raptorDb != null)
                    {
                        // Only one store is held at a time, so the previous one is shut down
                        // before another is opened.
                        raptorDb.Shutdown();
                    }
                    raptorDb = RaptorDB.RaptorDB.Open(rvtDirectory);
                    if (raptorDb != null)
                    {
                        // The view is registered before the query because the query looks the view
                        // up by name.
                        RaptorDBHelper.RegisterView(raptorDb);
                        var result = raptorDb.Query("StandardDocumentView");
                        // Only a result of exactly one row is loaded, by its docid; zero or
                        // several rows lead to a new, empty StandardDocument instead.
                        if (result != null && result.Count == 1)
                        {
                            RaptorDB.RDBSchema row = result.Rows[0] as RaptorDB.RDBSchema;
                            stdDocument = raptorDb.Fetch<StandardDocument>(row.docid);
                            stdDocument.AfterOpenProject(productFile);
                        }
                        else
                        {
                            // A store without a stored document is treated like a new project: it
                            // is named after the model and connected to the product file.
                            stdDocument = new StandardDocument();
                            AfterProjectCreated(productFile);
                        }

                        return true;
                    }
                    return false;
                }
                catch
                {
                    // Any exception while opening or loading shuts down and drops the store so
                    // that Save will open a fresh one, and Open reports false.
                    if (raptorDb != null)
                    {
                        raptorDb.Shutdown();
                        raptorDb = null;
                    }
                    return false;
                }
            }
            else
            {
                // The previous model's database is shut down, so Save opens one for this model.
                if (raptorDb != null)
                {
                    raptorDb.Shutdown();
                    raptorDb = null;
                }
                stdDocument = new StandardDocument();
                AfterProjectCreated(productFile);
                return true;
            }
        }

        /// <summary>
        /// 保存Raptor Db
        /// </summary>
        /// <param name="defaultPath">如果文档为新文件，默认保存路径</param>
        /// <returns>是否保存成功</returns>
        public static bool Save(string defaultPath = "")
        {
            if (stdDocument != null)
            {
                // The change flag is saved so that it can be restored if writing fails.
                bool changed = stdDocument.HasChange;
                try
                {
                    // The store is opened lazily; a model with no file path cannot get a store, so
                    // the save fails.
                    if (raptorDb == null && rvtDocument != null)
                    {
                        if (string.IsNullOrEmpty(rvtDocument.PathName))
                        {
                            return false;
                        }

                        string folder = Path.GetDirectoryName(rvtDocument.PathName);
                        string name;
                        // A non-empty defaultPath supplies both the folder and the name, so
                        // X\Copy.rvt gives the store folder X\Copy.
                        if (!string.IsNullOrEmpty(defaultPath))
                        {
                            folder = Path.GetDirectoryName(defaultPath);
                            name = Path.GetFileNameWithoutExtension(defaultPath); ;
                        }
                        else
                        {
                            name = Path.GetFileNameWithoutExtension(rvtDocument.PathName);
                        }

                        string path = Path.Combine(folder, name);
                        raptorDb = RaptorDB.RaptorDB.Open(path);

                        RaptorDBHelper.RegisterView(raptorDb);
                    }

                    if (raptorDb != null)
                    {
                        // The flag is cleared before writing and set back below if the write
                        // returns false or throws.
                        stdDocument.HasChange = false;
                        //注册视图
                        RaptorDBHelper.RegisterView(raptorDb);
                        // A document with no name takes the model file name, without its
                        // extension.
                        if (string.IsNullOrEmpty(stdDocument.Name))
                        {
                            stdDocument.Name = Path.GetFileNameWithoutExtension(rvtDocument.PathName);
                        }
                        // The document is stored under its DocGuid, so later saves write to the
                        // same key.
                        bool result = raptorDb.Save(stdDocument.DocGuid, stdDocument);
                        if (!result && changed)
                        {
                            stdDocument.HasChange = changed;
                        }
                        return result;
                    }
                }
                catch
                {
                    if (changed)
                    {
                        stdDocument.HasChange = changed;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 关闭当前文档
        /// </summary>
        public static void Close()
        {
            // The store is shut down before its reference is dropped.
            if (raptorDb != null)
            {
                raptorDb.Shutdown();
                raptorDb = null;
            }
            stdDocument = null;
            rvtDocument = null;
        }

        /// <summary>
        /// 另存文档
        /// </summary>
        /// <param name="curRvtDoc">当前文档</param>
        /// <param name="originalPath">原文档</param>
        /// <param name="uiDocument">当前UIDocument</param>
        /// <param name="productFile">产品族文件</param>
        /// <returns></returns>
        public static bool SaveAs(Document curRvtDoc, string originalPath, UIDocument uiDocument, string productFile)
        {
            // When no document is loaded there is nothing to save, so this is a plain Open.
            if (stdDocument == null)
            {
                return Open(curRvtDoc, uiDocument, productFile);
            }
            else
            {
                if (StdDocument.HasChange)
                {
                    // The user is asked whether to save the unsaved changes before going on;
                    // answering No discards them.
                    var result = DevExpress.Xpf.Core.DXMessageBox.Show("新建工程前是否保存当前文档？", "提醒", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                    if (result == System.Windows.MessageBoxResult.Yes)
                    {
                        // The given path is passed as the default path, which names the data folder
                        // only when no database is open yet; a model that was never saved is still
                        // not saved. The result of the save is ignored.
                        Save(originalPath);
                    }
                }
                // Close clears rvtDocument, so Open below cannot take its same-document shortcut
                // and reloads the data for curRvtDoc.
                Close();
                Open(curRvtDoc, uiDocument, productFile);
                // True is returned whatever Open reports.
                return true;
            }
        }

        /// <summary>
        /// 检測文件是否存在
        /// </summary>
        /// <param name="rapPath"></param>
        /// <returns></returns>
        private static bool CheckDataFileExist(string rapPath)
        {
            // An empty path, as for a model that was never saved, counts as no data file.
            if (string.IsNullOrEmpty(rapPath))
            {
                return false;
            }
            // The store keeps its documents in Data\data.mgdat under the model's data folder.
            string keyPath = Path.Combine(rapPath, DocumentConst.SData, DocumentConst.SRapDataFlieName);
            if (File.Exists(keyPath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called from Open after rvtDocument has been set; it names the new document after the
        /// model file when the model has a path, then connects it to the product file.
        /// </summary>
        private static void AfterProjectCreated(string productFile)
        {
            if (!string.IsNullOrEmpty(rvtDocument.PathName))
            {
                stdDocument.Name = Path.GetFileNameWithoutExtension(rvtDocument.PathName);
            }

            stdDocument.ConnectDb(productFile);
        }
    }
}
