/*
 * Stores an item's children as untyped objects in one list. The list marks itself changed on Add
 * and on a successful Remove, and BaseItem passes that mark up the owner chain. Add neither sets
 * the child's Owner nor checks its type, so callers set owners themselves.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 数据模型项的列表基类
    /// </summary>
    public class BaseItemList : BaseItem, IEnumerable
    {
        protected List<object> fItems = new List<object>();

        /// <summary>
        /// The items, as kept when the document is saved.
        /// </summary>
        public List<object> Items
        {
            get => fItems;
            // Null becomes an empty list, so Count and enumeration never hit a null list.
            set => fItems = value ?? new List<object>();
        }

        public int Count => fItems.Count;

        public object this[int index] => fItems[index];

        public int Add(object item)
        {
            fItems.Add(item);
            HasChange = true;
            // Returns the new item's index.
            return fItems.Count - 1;
        }

        public void Remove(object item)
        {
            // Removes only the first equal item, and marks a change only if something was removed.
            if (fItems.Remove(item)) HasChange = true;
        }

        public void Clear()
        {
            fItems.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return fItems.GetEnumerator();
        }

        /// <summary>
        /// 获取各项名称
        /// </summary>
        public List<string> GetNameStrList()
        {
            var names = new List<string>();
            foreach (object item in fItems)
            {
                // Items that are not BaseItem are skipped, so the result can be shorter than
                // Count. Null names are kept.
                if (item is BaseItem baseItem) names.Add(baseItem.Name);
            }
            return names;
        }
    }
}
