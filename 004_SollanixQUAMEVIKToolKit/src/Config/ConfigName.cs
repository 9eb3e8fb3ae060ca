namespace Sollanix.QUAMEVIK.ToolKit.Config
{
    /// <summary>
    /// 配置文件名称
    /// </summary>
    public static class ConfigName
    {
        /// <summary>
        /// The system config, relative to the toolkit's folder or to a product's data folder.
        /// </summary>
        public const string SystemConfig = @"Config\AdConfig.json";
    }
}
