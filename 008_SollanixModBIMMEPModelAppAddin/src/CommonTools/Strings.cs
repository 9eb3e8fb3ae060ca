/*
 * Holds the add-in's Chinese interface texts, its package name and the toolkit's system
 * configuration file name, all as compile-time constants.
 */
using Sollanix.QUAMEVIK.ToolKit.Config;

namespace Sollanix.ModBIM.MEPModel.CommonTools
{
    /// <summary>
    /// 机电模型的界面文字
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// 产品包名称
        /// </summary>
        public const string PackageName = "Sollanix.ModBIM.MEPModel";

        /// <summary>
        /// 系统配置文件
        /// </summary>
        public const string FullPath = ConfigName.SystemConfig;

        public const string TIP = "提示";

        public const string MEP_CMODEL_DIMENSIONAL_VIEW_ONLY = "请在三维视图或平面视图中操作";

        public const string MEP_CMODEL_MUST_CLICK_SAME_OBJECT = "两次点选必须在同一个管线上";

        public const string MEP_CMODEL_MUST_CLICK_THREE_OBJECT = "请在管线上点选两个点";

        public const string MEP_CMODEL_WIDE_TEMPLATE = "请输入宽度";

        /// <summary>
        /// This text only states the range of whole numbers 1 to 2000000; it enforces nothing
        /// itself.
        /// </summary>
        public const string MEP_CMODEL_WIDE_UNNORMAL = "请输入1到2000000之间的整数";
    }
}
