/*
 * Matches strings against labelled samples by fuzzy similarity. Each source string is scored
 * against every sample with FuzzyStringMatch, using one algorithm or the average of several. The
 * scores are wrapped as StringMatchData, and KNN_String picks the winning sample. MatchStrings and
 * MatchStrings_Average score each distinct source once into a dictionary. CalcMatchResult then
 * turns it into one label per source, and can make each label go to only one source through
 * Add2UniqueResultDict.
 */
using FuzzyString;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	/// <summary>
	/// 字符串匹配工具类，实例模式
	/// </summary>
	public class StringMatch
	{
		/// <summary>
		/// Created on first access by Instance. The private constructor leaves Instance as the only
		/// way to get an object.
		/// </summary>
		private static StringMatch instance;

		private StringMatch()
		{
		}

		public static StringMatch Instance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (instance == null)
				{
					instance = new StringMatch();
				}
				return instance;
			}
		}

		/// <summary>
		/// 计算匹配系数
		/// </summary>
		/// <param name="source">源字符串</param>
		/// <param name="target">目标字符串</param>
		/// <param name="option">字符串比较所使用的算法</param>
		/// <param name="caseSensitive">是否需要区分大小写</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double CalcMatchValue(string source, string target, FuzzyStringComparisonOptions option, bool caseSensitive)
		{
			double result = 0.0;
			// Two empty or null strings count as a perfect match (1.0). If exactly one is empty,
			// the result stays at its initial 0.0.
			if (string.IsNullOrEmpty(source) && string.IsNullOrEmpty(target))
			{
				result = 1.0;
			}
			else if (!string.IsNullOrEmpty(source) && !string.IsNullOrEmpty(target))
			{
				// Full-width colons are removed from both strings before scoring, so "A：" and "A"
				// are compared as the same text.
				string tmpSource = source.Replace("：", string.Empty);
				string tmpTarget = target.Replace("：", string.Empty);
				result = FuzzyStringMatch.Match(tmpSource, tmpTarget, option, caseSensitive);
			}
			return result;
		}

		/// <summary>
		/// 计算匹配系数，最大概率模式中使用多种字符串比较方式，将最终结果处理为算数平均值
		/// </summary>
		/// <param name="source">源字符串</param>
		/// <param name="target">目标字符串</param>
		/// <param name="options">字符串比较所使用的算法</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double CalcMatchValue_Average(string source, string target, FuzzyStringComparisonOptions[] options)
		{
			double result = 0.0;
			// Uses the same empty-string handling and colon stripping as CalcMatchValue. The
			// averaging over options is done by MatchAverage.
			if (string.IsNullOrEmpty(source) && string.IsNullOrEmpty(target))
			{
				result = 1.0;
			}
			else if (!string.IsNullOrEmpty(source) && !string.IsNullOrEmpty(target))
			{
				string tmpSource = source.Replace("：", string.Empty);
				string tmpTarget = target.Replace("：", string.Empty);
				result = FuzzyStringMatch.MatchAverage(tmpSource, tmpTarget, options);
			}
			return result;
		}

		/// <summary>
		/// 计算关键词孤立子字符串匹配系数
		/// </summary>
		/// <param name="sampleList">样本数据集</param>
		/// <param name="matchString">关键词孤立子字符串</param>
		/// <param name="option">字符串比较所使用的算法</param>
		/// <param name="caseSensitive">是否需要区分大小写进行比对</param>
		/// <param name="k">KNN算法中设定的k值</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringMatchData GetMatchData(List<StringSampleData> sampleList, string matchString, FuzzyStringComparisonOptions option, bool caseSensitive, uint k)
		{
			List<StringMatchData> dataList = new List<StringMatchData>();
			// Every sample is scored with no threshold, and the choice among them is left to
			// KNN_String. An empty sampleList hands KNN_String an empty list.
			foreach (StringSampleData sample in sampleList)
			{
				double tmpMatchValue = CalcMatchValue(matchString, sample.SampleValue, option, caseSensitive);
				StringMatchData matchData = new StringMatchData(sample, tmpMatchValue);
				dataList.Add(matchData);
			}
			return KNN_String.Instance.GetMatchData(dataList, k);
		}

		/// <summary>
		/// 根据匹配输入字符串和样本字符串序列以及匹配选项信息计算输入字符串序列中每个字符串的匹配系数序列
		/// </summary>
		/// <param name="sourceList">输入字符串序列</param>
		/// <param name="sampleList">样本字符串序列</param>
		///	<param name="option">字符串比较所使用的算法</param>
		///	<param name="caseSensitive">是否需要区分大小写进行比对</param>
		///	<param name="k">KNN算法中设定的k值</param>
		///	<param name="unique">是否唯一匹配样本字符串</param>
		///	<param name="minMatchValue">匹配系数最小阈值，小于这个阈值的匹配系数将返回空字符串</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<string> MatchStrings(List<string> sourceList, List<StringSampleData> sampleList, FuzzyStringComparisonOptions option = FuzzyStringComparisonOptions.UseNormalizedLevenshteinDistance, bool caseSensitive = false, uint k = 1, bool unique = true, double minMatchValue = 0.5)
		{
			List<string> resultList = new List<string>();
			Dictionary<string, List<StringMatchData>> dict = new Dictionary<string, List<StringMatchData>>();
			for (int i = 0; i < sourceList.Count; i++)
			{
				string src = sourceList[i];
				// Each distinct source string is scored only once. Later copies reuse the cached
				// list, and CalcMatchResult gives all copies the same result.
				if (!dict.TryGetValue(src, out List<StringMatchData> matchList))
				{
					List<StringMatchData> dataList = new List<StringMatchData>();
					for (int j = 0; j < sampleList.Count; j++)
					{
						double tmpMatchValue = CalcMatchValue(src, sampleList[j].SampleValue, option, caseSensitive);
						StringMatchData matchData = new StringMatchData(sampleList[j], tmpMatchValue);
						dataList.Add(matchData);
					}
					dict.Add(src, dataList);
				}
			}
			// The dictionary's lists are handed on. In unique mode, Add2UniqueResultDict prunes
			// them in place.
			CalcMatchResult(sourceList, dict, resultList, k, unique, minMatchValue);
			return resultList;
		}

		/// <summary>
		/// 根据匹配输入字符串和样本字符串序列以及匹配选项信息计算输入字符串序列中每个字符串的匹配系数序列，最大概率模式中使用多种字符串比较方式，将最终结果处理为算数平均值
		/// </summary>
		/// <param name="sourceList">输入字符串序列</param>
		/// <param name="sampleList">样本字符串序列</param>
		///	<param name="options">字符串比较所使用的算法</param>
		///	<param name="k">KNN算法中设定的k值</param>
		///	<param name="unique">是否唯一匹配样本字符串</param>
		///	<param name="minMatchValue">匹配系数最小阈值，小于这个阈值的匹配系数将返回空字符串</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<string> MatchStrings_Average(List<string> sourceList, List<StringSampleData> sampleList, FuzzyStringComparisonOptions[] options, uint k, bool unique, double minMatchValue)
		{
			List<string> resultList = new List<string>();
			Dictionary<string, List<StringMatchData>> dict = new Dictionary<string, List<StringMatchData>>();
			for (int i = 0; i < sourceList.Count; i++)
			{
				string src = sourceList[i];
				if (!dict.TryGetValue(src, out List<StringMatchData> matchList))
				{
					List<StringMatchData> dataList = new List<StringMatchData>();
					for (int j = 0; j < sampleList.Count; j++)
					{
						double tmpMatchValue = CalcMatchValue_Average(src, sampleList[j].SampleValue, options);
						StringMatchData matchData = new StringMatchData(sampleList[j], tmpMatchValue);
						dataList.Add(matchData);
					}
					dict.Add(src, dataList);
				}
			}
			CalcMatchResult(sourceList, dict, resultList, k, unique, minMatchValue);
			return resultList;
		}

		/// <summary>
		/// Stores source's match in resultDict while keeping each label on only one source. If
		/// another source already holds the label, the higher MatchValue keeps it, and a tie stays
		/// with the holder. The loser has every candidate with that label removed from its list,
		/// and KNN_String picks again for it. This repeats until its label is free or it has no
		/// candidates left, in which case it is stored with null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Add2UniqueResultDict(string source, StringMatchData matchData, Dictionary<string, StringMatchData> resultDict, Dictionary<string, List<StringMatchData>> matchListDict, uint k)
		{
			string tmpSource = source;
			StringMatchData tmpMatchData = matchData;
			bool isEnd = false;
			while (!isEnd)
			{
				if (resultDict.Count == 0)
				{
					isEnd = true;
				}
				else
				{
					string oldSource = string.Empty;
					StringMatchData oldMatchData = null;
					foreach (KeyValuePair<string, StringMatchData> kv2 in resultDict)
					{
						// Null entries, left by sources that ran out of candidates, are skipped
						// when looking for the current holder of the label.
						if (kv2.Value != null && kv2.Value.SampleData.Label == tmpMatchData.SampleData.Label)
						{
							oldSource = kv2.Key;
							oldMatchData = kv2.Value;
							break;
						}
					}
					if (string.IsNullOrEmpty(oldSource))
					{
						isEnd = true;
					}
					else
					{
						// Example: holder A has 0.7 for label L and B arrives with 0.9 for L. B
						// takes L, and A becomes the source to re-place. If the scores were the
						// other way round, B would stay the loser.
						if (oldMatchData.MatchValue < tmpMatchData.MatchValue)
						{
							resultDict.Remove(oldSource);
							resultDict.Add(tmpSource, tmpMatchData);
							tmpSource = oldSource;
							tmpMatchData = oldMatchData;
						}
						// The loser's candidate list in matchListDict is pruned in place, so later
						// KNN calls for that source never see this label again.
						matchListDict.TryGetValue(tmpSource, out List<StringMatchData> dataList);
						for (int j = dataList.Count - 1; j >= 0; j--)
						{
							StringMatchData tmpData = dataList[j];
							if (tmpData.SampleData.Label == tmpMatchData.SampleData.Label)
							{
								dataList.RemoveAt(j);
							}
						}
						// The re-picked match is not checked against minMatchValue here, so it may
						// still claim a free label or displace a weaker holder. The final pass in
						// CalcMatchResult filters out weak results.
						tmpMatchData = KNN_String.Instance.GetMatchData(dataList, k);
						if (tmpMatchData == null)
						{
							isEnd = true;
						}
					}
				}
			}
			// This is reached with the source still to be placed. A displaced source was removed
			// from resultDict above, so its key is free to add again.
			resultDict.Add(tmpSource, tmpMatchData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalcMatchResult(List<string> sourceList, Dictionary<string, List<StringMatchData>> matchListDict, List<string> resultList, uint k, bool unique, double minMatchValue)
		{
			// In non-unique mode each source takes its best KNN match on its own, so several
			// sources may share one label. Scores below minMatchValue give empty strings.
			if (!unique)
			{
				for (int i = 0; i < sourceList.Count; i++)
				{
					StringMatchData matchData = KNN_String.Instance.GetMatchData(matchListDict[sourceList[i]], k);
					if (matchData != null && matchData.MatchValue >= minMatchValue)
					{
						resultList.Add(matchData.SampleData.Label);
					}
					else
					{
						resultList.Add(string.Empty);
					}
				}
				return;
			}
			Dictionary<string, StringMatchData> resultDict = new Dictionary<string, StringMatchData>();
			// Sources are placed in the dictionary's enumeration order, each distinct string once.
			// Sources whose first pick is below minMatchValue are never entered, so they never
			// compete for a label.
			foreach (KeyValuePair<string, List<StringMatchData>> kv in matchListDict)
			{
				StringMatchData matchData = KNN_String.Instance.GetMatchData(kv.Value, k);
				if (matchData != null && matchData.MatchValue >= minMatchValue)
				{
					Add2UniqueResultDict(kv.Key, matchData, resultDict, matchListDict, k);
				}
			}
			// There is one output per input, in input order, and duplicates share their source's
			// label. Sources with no entry, a null entry, or a score below minMatchValue get an
			// empty string.
			for (int i = 0; i < sourceList.Count; i++)
			{
				if (resultDict.TryGetValue(sourceList[i], out StringMatchData matchData) && matchData != null && matchData.MatchValue >= minMatchValue)
				{
					resultList.Add(matchData.SampleData.Label);
				}
				else
				{
					resultList.Add(string.Empty);
				}
			}
		}
	}
}
