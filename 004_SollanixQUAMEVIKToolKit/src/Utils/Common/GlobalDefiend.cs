namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// 全局定义
    /// </summary>
    public static class GlobalDefiend
    {
        /// <summary>
        /// 当前 Revit 版本号，由插件启动时设置
        /// </summary>
        public static string RevitVersion { get; set; }
    }
}
