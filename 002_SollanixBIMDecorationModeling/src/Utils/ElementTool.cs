/*
 * Deletes a list of Revit elements inside a transaction of its own, and does nothing for a null or
 * empty list.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Sollanix.BIM.Decoration.Modeling.Utils
{
    /// <summary>
    /// 构件操作
    /// </summary>
    public static class ElementTool
    {
        /// <summary>
        /// 在一个事务中删除构件
        /// </summary>
        public static void DeleteElements(Document document, List<ElementId> elementIds)
        {
            if (elementIds == null || elementIds.Count == 0)
            {
                return;
            }
            using (Transaction transaction = new Transaction(document, "删除构件"))
            {
                // Revit refuses to start this transaction if another one is already open on the
                // document.
                transaction.Start();
                // Revit also deletes the elements that depend on the given ones.
                document.Delete(elementIds);
                transaction.Commit();
            }
        }
    }
}
