/*
 * Checks that StringMatch gives each title the label of its closest sample keyword and leaves
 * titles with no keyword close enough empty. It also checks that turning uniqueness off lets one
 * label serve several titles.
 */
using System.Collections.Generic;
using FuzzyString;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    public class StringMatchTests
    {
        /// <summary>
        /// Two keywords carry the label No, so titles near either of them compete for that one
        /// label.
        /// </summary>
        private static readonly List<StringSampleData> Samples = new List<StringSampleData>
        {
            new StringSampleData("编号", "No"),
            new StringSampleData("构件编号", "No"),
            new StringSampleData("截面尺寸", "Size"),
            new StringSampleData("名称", "Name"),
        };

        [Fact]
        public void TitlesGetTheirLabels_EachLabelOnce_UnlessUniquenessIsOff()
        {
            // Results come back one string per title, in title order, with an empty string where
            // no label was given.
            var result = StringMatch.Instance.MatchStrings(new List<string> { "截面", "编号：", "编号x", "标高" }, Samples);

            // "编号x" loses No to the closer "编号：" and nothing else is near enough.
            Assert.Equal(new[] { "Size", "No", "", "" }, result);
            // Without uniqueness a label serves several titles.
            Assert.Equal(new[] { "No", "No" }, StringMatch.Instance.MatchStrings(new List<string> { "编号", "编号x" }, Samples,
                FuzzyStringComparisonOptions.UseNormalizedLevenshteinDistance, false, 1, false, 0.5));
        }
    }
}
