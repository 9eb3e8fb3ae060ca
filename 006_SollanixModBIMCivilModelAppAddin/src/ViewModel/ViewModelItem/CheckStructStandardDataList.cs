/*
 * Turns stored clash results into display rows and gives each row its position as a one-based
 * string.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    /// <summary>
    ///     用于存储结构合规性执行的结果集
    /// </summary>
    public class CheckStructStandardDataList : List<CheckStructStandardData>
    {
        /// <summary>
        ///     执行后的结果列表获取
        /// </summary>
        /// <returns></returns>
        public List<CheckStructStandardDispItem> GetCheckStructStandardDispItemList()
        {
            var itemList = new List<CheckStructStandardDispItem>();
            for (var i = 0; i < Count; i++)
            {
                // Each row wraps the stored entry itself, so toggling a row's selection changes
                // that entry.
                var item = new CheckStructStandardDispItem(this[i])
                {
                    ItemIndex = (i + 1).ToString(CultureInfo.InvariantCulture)
                };
                itemList.Add(item);
            }
            return itemList;
        }
    }
}
