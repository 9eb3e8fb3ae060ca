using System.Collections.Generic;
using FuzzyString;
using Sollanix.ModBIM.CivilModel.Utils;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    public class StringMatchTests
    {
        private static readonly List<StringSampleData> Samples = new List<StringSampleData>
        {
            new StringSampleData("编号", "No"),
            new StringSampleData("构件编号", "No"),
            new StringSampleData("截面尺寸", "Size"),
            new StringSampleData("名称", "Name"),
        };

        [Fact]
        public void TitlesGetTheirLabels_EachLabelOnce()
        {
            var result = StringMatch.Instance.MatchStrings(new List<string> { "截面", "编号：", "编号x", "标高" }, Samples);

            // "编号x" loses No to the closer "编号：" and nothing else is near enough.
            Assert.Equal(new[] { "Size", "No", "", "" }, result);
        }

        [Fact]
        public void WithoutUniqueness_ALabelServesSeveralTitles()
        {
            var result = StringMatch.Instance.MatchStrings(new List<string> { "编号", "编号x" }, Samples,
                FuzzyStringComparisonOptions.UseNormalizedLevenshteinDistance, false, 1, false, 0.5);

            Assert.Equal(new[] { "No", "No" }, result);
        }
    }
}
