/*
 * Collects the fixed strings used when ring beams and constructional columns are generated: the
 * category and names of their template families, the type-name prefixes that new type names are
 * built from, the instance parameter names, and the progress, transaction and result texts.
 * Prefix_FamilyInstance_Common_RingBeam is the shared stem of Prefix_FamilyInstance_RingBeam, so
 * any type named with the longer prefix also starts with the shorter one. The beam and column
 * width constants hold the same string, and so do the two height constants.
 */
namespace Sollanix.ModBIM.CivilModel
{
    /// <summary>
    /// 自动生成构件（圈梁、构造柱）所用的族、类型名、参数名与提示文字
    /// </summary>
    public static class GlobalConsts
    {
        /// <summary>
        /// 自动生成的梁、柱模板族所在的类别
        /// </summary>
        public const string Category_FamilyInstance = "常规模型";

        /// <summary>
        /// 圈梁模板族名
        /// </summary>
        public const string FamilyName_Beam = "圈梁";

        /// <summary>
        /// 构造柱模板族名
        /// </summary>
        public const string FamilyName_ConstructionalColumn = "构造柱";

        /// <summary>
        /// 所有圈梁类型名共有的部分，用于识别墙上已有的圈梁
        /// </summary>
        public const string Prefix_FamilyInstance_Common_RingBeam = "圈梁";

        /// <summary>
        /// 新生成的圈梁类型名前缀，后接“宽x高”
        /// </summary>
        public const string Prefix_FamilyInstance_RingBeam = "圈梁_";

        /// <summary>
        /// 洞口上的过梁类型名中的标记；圈梁落在洞口顶时由圈梁代替过梁
        /// </summary>
        public const string Prefix_FamilyInstance_InterLintel_RingBeam = "_过梁";

        /// <summary>
        /// 新生成的构造柱类型名前缀，后接“长x宽”
        /// </summary>
        public const string Prefix_FamilyInstance_ConstructionalColumn = "构造柱_";

        /// <summary>
        /// 梁宽参数
        /// </summary>
        public const string Param_BeamWidth = "width";

        /// <summary>
        /// 梁高参数
        /// </summary>
        public const string Param_BeamHeight = "height";

        /// <summary>
        /// 柱沿墙方向的长度参数
        /// </summary>
        public const string Param_ColumnLength = "length";

        /// <summary>
        /// 柱垂直墙方向的宽度参数
        /// </summary>
        public const string Param_ColumnWidth = "width";

        /// <summary>
        /// 柱高参数
        /// </summary>
        public const string Param_ColumnHeight = "height";

        /// <summary>
        /// 构造柱马牙槎厚度参数
        /// </summary>
        public const string Param_MycThick = "马牙槎厚度";

        /// <summary>
        /// 构造柱马牙槎高度参数
        /// </summary>
        public const string Param_MycHeight = "马牙槎高度";

        public const string Progress_PreConditionTip = "正在生成圈梁";

        public const string op_RingBeam_Create_Start = "自动生成圈梁";

        public const string op_ConstructionalColumn_Create_Start = "自动生成构造柱";

        /// <summary>
        /// Reads as the text before a count, with Tip_CreateElementCount_Suffix holding the measure
        /// word that follows the number.
        /// </summary>
        public const string TipPrefix_CreateRingBeamCount = "生成圈梁";

        public const string Tip_CreateElementCount_Suffix = "道。";

        public const string Tip_Title = "完成";

        /// <summary>
        /// Begins with the measure word 道, so it reads after a number of walls.
        /// </summary>
        public const string Tip_ConstructionalColumnError = "道墙未能生成构造柱，已选中这些墙。";
    }
}
