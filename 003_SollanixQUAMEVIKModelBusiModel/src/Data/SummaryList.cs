/*
 * Holds a document's summary items and files each element item into the summary whose model item
 * ID and character items match it. UpdateSummary detaches an element from its previous summary,
 * finds a matching summary or creates and registers a new one, then attaches the element.
 * DeleteUselessSummaryItem later prunes dead element IDs and removes summaries left with none.
 * ReSetOwnerAndInterObject re-links each summary to this list and rebuilds its element objects
 * from the stored IDs.
 */
using System.Runtime.CompilerServices;

using Sollanix.QUAMEVIK.Model.Base.Item;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    /// <summary>
    /// SummaryItem的列表类
    /// </summary>
    public class SummaryList : BaseItemList
    {
        /// <summary>
        /// 删除无用的统计项
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteUselessSummaryItem()
        {
            // Iterates backwards because Remove shrinks fItems; a summary is removed only when no
            // related ID survives, otherwise its object list is trimmed to the surviving IDs.
            for (int i = this.fItems.Count - 1; i > -1; i--)
            {
                object delSummaryObj = this.fItems[i];
                SummaryItem summItem = delSummaryObj as SummaryItem;
                if (summItem != null)
                {
                    summItem.DeleteNonexistentRelatedElementID();
                    if (summItem.RelatedElementIDList.Count == 0)
                    {
                        this.Remove(summItem);
                    }
                    else
                    {
                        summItem.DeleteNonexistentRelatedObj();
                    }
                }
            }
        }

        /// <summary>
        /// 重置时，自动重置数据对象和项对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReSetOwnerAndInterObject()
        {
            foreach (BaseItem baseItem in fItems)
            {
                // The owner is set before the item's own reset because the item reaches the
                // document through GetRoot while rebuilding its element objects.
                if (baseItem is SummaryItem)
                {
                    SummaryItem summItem = baseItem as SummaryItem;
                    summItem.SetOwner(this);
                    summItem.ReSetOwnerAndInterObject();
                }
            }
        }

        /// <summary>
        /// 创建一个新的统计对象
        /// </summary>
        /// <param name="aElementItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SummaryItem CreateNewSummaryItem(StandardElementItem aElementItem)
        {
            // The constructor copies the grouping key from the element, and InitOwner assigns the
            // ID that AddRelatedElementItem requires before it records anything.
            SummaryItem result = new SummaryItem(aElementItem);
            result.InitOwner(this);
            this.Add(result);

            return result;
        }

        /// <summary>
        /// 通过元素获取统计项
        /// </summary>
        /// <param name="aElementItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SummaryItem GetSummaryItemByElementItem(StandardElementItem aElementItem)
        {
            SummaryItem result = null;
            if (aElementItem != null)
            {
                // Scans from the end, so when several summaries match, the most recently added one
                // wins.
                for (int i = this.Count - 1; i > -1; i--)
                {
                    object curSummObj = this[i];
                    if (curSummObj != null
                        && curSummObj is SummaryItem)
                    {
                        SummaryItem curSummItem = curSummObj as SummaryItem;
                        if (curSummItem.CheckElementItem(aElementItem))
                        {
                            result = curSummItem;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 根据Id值获取统计项对象
        /// </summary>
        /// <param name="itemId">统计项编号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SummaryItem GetSummaryItemById(int itemId)
        {
            foreach (BaseItem curSummItem in this.fItems)
            {
                if (curSummItem.ID == itemId)
                {
                    // The first item with the ID ends the search; if that item is not a
                    // SummaryItem the result is null, even when a later item has the same ID.
                    return curSummItem as SummaryItem;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateSummary(StandardElementItem elementItem)
        {
            bool result = false;

            if (elementItem != null)
            {
                // Detaching first lets an edited element move to a different summary; the old
                // summary stays in the list even if it becomes empty, for DeleteUselessSummaryItem
                // to remove.
                SummaryItem oldSummItem = elementItem.GetSummaryItemObj();
                if (oldSummItem != null
                    && oldSummItem is SummaryItem)
                {
                    oldSummItem.RemoveRelatedElementItem(elementItem);
                }

                // Elements without a positive ModelItemId stay detached and join no summary.
                if (elementItem.ModelItemId > 0)
                {
                    SummaryItem curSummItem = null;
                    curSummItem = this.GetSummaryItemByElementItem(elementItem);
                    if (curSummItem == null)
                    {
                        curSummItem = this.CreateNewSummaryItem(elementItem);
                    }
                    curSummItem.AddRelatedElementItem(elementItem);
                }
            }

            return result;
        }
    }
}
