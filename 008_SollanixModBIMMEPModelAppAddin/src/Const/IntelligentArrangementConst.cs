using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Const
{
    /// <summary>
    /// IntelligentArrangement 常量
    /// </summary>
    public class IntelligentArrangementConst
    {
        /// <summary>
        /// Structural Column
        /// </summary>
        public const string StructuralColumn = "构造柱";

        /// <summary>
        /// Girth
        /// </summary>
        public const string Girth = "圈梁";

        /// <summary>
        /// CrossBeam
        /// </summary>
        public const string CrossBeam = "过梁";

        /// <summary>
        /// StructuralColumnTitle
        /// </summary>
        public const string StructuralColumnTitle = "生成构造柱";

        /// <summary>
        /// GirthTitle
        /// </summary>
        public const string GirthTitle = "生成圈梁";

        /// <summary>
        /// CrossBeamTitle
        /// </summary>
        public const string CrossBeamTitle = "生成过梁";

        /// <summary>
        /// WideWithWall
        /// </summary>
        public const string WideWithWall = "随墙宽";
    }
}
