/*
 * Pairs a string sample with a numeric match score so that lists of them can be sorted by score.
 * Comparison delegates to MathCalcFunc.CompareValue with a 0.001 tolerance.
 */
using System;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// 定义一个大小
    /// </summary>
    public class StringMatchData:IComparable
    {
        public double MatchValue { get; set; }
        public StringSampleData SampleData { get; set; }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sample">采样数据</param>
        public StringMatchData(StringSampleData sample)
        {
            this.SampleData = sample;
            this.MatchValue = 0.0;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sample">采样数据</param>
        public StringMatchData(StringSampleData sample, double value)
        {
            this.SampleData = sample;
            this.MatchValue = value;
        }
        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="src"></param>
        public StringMatchData(StringMatchData src)
        {
            // The sample is duplicated through its own copy constructor, so the copy and the
            // source do not share one sample object.
            this.SampleData = new StringSampleData(src.SampleData);
            this.MatchValue = src.MatchValue;
        }
        /// <summary>
        /// 比较当前对象与另一对象。
        /// </summary>
        /// <param name="obj">要比较的对象。</param>
        /// <returns>一个有符号数，指示要比较的实例和 obj 的相对值。</returns>
        public int CompareTo(Object obj)
        {
            // The other object's score is passed first and this one's second, the reverse of a
            // this-first call. An obj that is not a StringMatchData becomes null here and throws.
            return MathCalcFunc.CompareValue((obj as StringMatchData).MatchValue, this.MatchValue, 0.001);
        }
    }
}
