/*
 * Picks one string match from a list by a k-nearest-neighbour vote. The list is sorted, the labels
 * among its first k entries are counted, and a copy of the earliest entry carrying the most
 * frequent label is returned. A single shared object, created on first use of Instance, serves all
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class KNN_String
    {
        #region 单例模式

        static KNN_String instance;

        private KNN_String()
        {
        }

        public static KNN_String Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KNN_String();
                }

                return instance;
            }
        }

        #endregion
        /// <summary>
        /// 使用KNN算法，从匹配列表中获取适合的匹配结果
        /// </summary>
        /// <param name="matchDataList">匹配结果列表</param>
        /// <param name="k">参数K的取值，即从前K个匹配结果中选优</param>
        /// <returns>最优的匹配结果</returns>
        public StringMatchData GetMatchData(List<StringMatchData> matchDataList, uint k)
        {
            StringMatchData rt = null;
            if (matchDataList.Count > 0)
            {
                // Sorting uses StringMatchData's own ordering and reorders the caller's list in
                // place. "First k" means best k only as that ordering defines it.
                matchDataList.Sort();

                Dictionary<string, int> matchResults = new Dictionary<string, int>();

                // The loop stops at k or the list size, whichever is smaller. A k larger than the
                // list counts every entry, and k = 0 counts nothing, leading to null.
                for (int i = 0; i < k && i < matchDataList.Count; i++)
                {
                    var pair = matchDataList[i];

                    if (matchResults.TryGetValue(pair.SampleData.Label, out int count))
                    {
                        matchResults[pair.SampleData.Label]++;
                    }
                    else
                    {
                        matchResults.Add(pair.SampleData.Label, 1);
                    }
                }

                int bestCounts = -1;
                string bestClass = string.Empty;

                foreach (var item in matchResults)
                {
                    // The strict comparison means that on a tie the label enumerated first keeps
                    // the win. Sorted labels A, B, A with k = 3 give A = 2 and B = 1, so A wins.
                    if (item.Value > bestCounts)
                    {
                        bestCounts = item.Value;
                        bestClass = item.Key;
                    }
                }

                for (int index = 0; index < k && index < matchDataList.Count; index++)
                {
                    var pair = matchDataList[index];

                    // The copy is taken from the highest-ranked entry with the winning label.
                    // Sorted labels B, A, A return the second entry.
                    if (pair.SampleData.Label == bestClass)
                    {
                        rt = new StringMatchData(pair);
                        break;
                    }
                }
            }

            // Null when the list is empty or k is 0.
            return rt;
        }
    }
}
