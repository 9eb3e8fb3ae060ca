// Stand-in for FuzzyString: FuzzyString.FuzzyStringComparisonOptions, the ways two strings can be scored
// against each other; CaseSensitive, among the options of an average, keeps letter case apart.
namespace FuzzyString
{
    public enum FuzzyStringComparisonOptions
    {
        UseNormalizedLevenshteinDistance,
        UseLongestCommonSubsequence,
        CaseSensitive
    }
}
