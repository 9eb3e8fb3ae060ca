/*
 * Keeps the user's last choices for placing components along a line as plain strings: component
 * type, family, type, placement type and elevation offset. A single shared instance is created on
 * the first call to Instance() and returned on every later call, so values written by one caller
 * are seen by all the others. The constructor is private, so Instance() is the only way to get the
 * object.
 */
namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
    /// <summary>
    /// 沿线布置配置类
    /// </summary>
    public class ComponentArrangementConfig
    {
        /// <summary>
        /// 管件类型
        /// </summary>
        public string SelectCompType;

        /// <summary>
        /// 所选族
        /// </summary>
        public string SelectFamilyStr;

        /// <summary>
        /// 所选类型
        /// </summary>
        public string SelectTypeStr;

        /// <summary>
        /// 所选放置类型
        /// </summary>
        public string SelectFzTypeStr;

        /// <summary>
        /// 布置高程
        /// </summary>
        public string HeightOffsetStr;

        //单例类型对象
        private static ComponentArrangementConfig componentArrangementConfig;

        /// <summary>
        /// 构造方法
        /// </summary>
        private ComponentArrangementConfig()
        {
            // All five fields start as empty strings rather than null, so callers can read them
            // before any choice has been stored.
            this.SelectCompType = string.Empty;
            this.SelectFamilyStr = string.Empty;
            this.SelectTypeStr = string.Empty;
            this.SelectFzTypeStr = string.Empty;
            this.HeightOffsetStr = string.Empty;
        }

        /// <summary>
        /// 获取配置单例
        /// </summary>
        /// <returns></returns>
        public static ComponentArrangementConfig Instance()
        {
            // The instance is created lazily on first request and reused afterwards.
            if (componentArrangementConfig == null)
            {
                componentArrangementConfig = new ComponentArrangementConfig();
            }
            return componentArrangementConfig;
        }
    }

}
