namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// 样板语句包含的需要的属性
    /// </summary>
    public class StringSampleData
    {
        /// <summary>
        /// 备选样板
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 比较实例
        /// </summary>
        public string SampleValue { get; set; }
        /// <summary>
        /// 使用指定的值和标签构造新的实例
        /// </summary>
        /// <param name="value">比较样板</param>
        /// <param name="label">比较对象</param>
        public StringSampleData(string value, string label)
        {
            this.SampleValue = value;
            this.Label = label;
        }
        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="src"></param>
        public StringSampleData(StringSampleData src)
        {
            this.Label = src.Label;
            this.SampleValue = src.SampleValue;
        }
        /// <summary>
        /// 使用空值构造
        /// </summary>
        public StringSampleData()
        {
        }
    }
}
