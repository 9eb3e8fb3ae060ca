namespace Sollanix.QUAMEVIK.Model
{
    /// <summary>
    /// 基础定义
    /// </summary>
    public static class Basedef
    {
        /// <summary>
        /// 产品数据目录下的库数据子目录（Database、Others、Context）
        /// </summary>
        public const string FOLDER_LIBDATA = "LibData";
    }
}
