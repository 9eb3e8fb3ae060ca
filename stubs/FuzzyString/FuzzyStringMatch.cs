// Stand-in for FuzzyString: FuzzyString.FuzzyStringMatch, scoring how alike two strings are, from 0 (nothing
// alike) to 1 (equal). The scores are FuzzySharp's: one less the Levenshtein distance over the longer
// length, or twice the longest common subsequence over the summed lengths.
using System;
using System.Linq;
using FuzzySharp;

namespace FuzzyString
{
    public static class FuzzyStringMatch
    {
        public static double Match(string source, string target, FuzzyStringComparisonOptions option, bool caseSensitive)
        {
            if (!caseSensitive)
            {
                source = source.ToLowerInvariant();
                target = target.ToLowerInvariant();
            }
            if (source.Length == 0 && target.Length == 0)
                return 1.0;
            switch (option)
            {
                case FuzzyStringComparisonOptions.UseNormalizedLevenshteinDistance:
                    return 1.0 - (double)Levenshtein.EditDistance(source, target, 0) / Math.Max(source.Length, target.Length);
                case FuzzyStringComparisonOptions.UseLongestCommonSubsequence:
                    return Levenshtein.GetRatio(source, target);
                default:
                    throw new ArgumentOutOfRangeException(nameof(option), option, "Not a way of scoring.");
            }
        }

        public static double MatchAverage(string source, string target, FuzzyStringComparisonOptions[] options)
        {
            bool caseSensitive = options.Contains(FuzzyStringComparisonOptions.CaseSensitive);
            var ways = options.Where(o => o != FuzzyStringComparisonOptions.CaseSensitive).ToList();
            return ways.Count == 0 ? 0.0 : ways.Average(o => Match(source, target, o, caseSensitive));
        }
    }
}
