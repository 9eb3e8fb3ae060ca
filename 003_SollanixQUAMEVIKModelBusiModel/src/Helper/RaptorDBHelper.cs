/*
 * Registers StandardDocumentView with a RaptorDB instance for StandardDocument, and declares
 * ValueRequester, an abstract base whose subclasses return a string value for a name and a
 * StandardElementItem.
 */
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager.RaptorView;
using RaptorDB;
using Sollanix.QUAMEVIK.Model.BusiModel.Data;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Helper
{
    public static class RaptorDBHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterView(RaptorDB.RaptorDB rapDB)
        {
            // A null database is ignored, and nothing is registered.
            if (rapDB == null) return;
            rapDB.RegisterView<StandardDocument>(new StandardDocumentView());
        }
    }

    /// <summary>
    /// 值求解器
    /// </summary>
    public abstract class ValueRequester
    {
        /// <summary>
        /// 根据名称获取
        /// </summary>
        /// <param name="name"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public abstract string GetValueByName(string name, StandardElementItem item);
    }
}
