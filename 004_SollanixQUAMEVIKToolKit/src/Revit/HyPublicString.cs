namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 构件属性文字
    /// </summary>
    public static class HyPublicString
    {
        public const string True = "是";

        public const string False = "否";

        /// <summary>
        /// 尺寸数字格式
        /// </summary>
        public const string StringFormat = "0";

        /// <summary>
        /// 截面尺寸分隔符，如 300×600
        /// </summary>
        public const string Take = "×";
    }
}
