namespace Sollanix.ModBIM.CivilModel.AppAddin.Utils
{
    /// <summary>
    /// 尺寸文字中的特殊字符
    /// </summary>
    public static class SpecialChart
    {
        /// <summary>
        /// 截面尺寸“宽x长”的分隔符，与识别项拆分尺寸时所用的相同
        /// </summary>
        public const string axb = "x";
    }
}
