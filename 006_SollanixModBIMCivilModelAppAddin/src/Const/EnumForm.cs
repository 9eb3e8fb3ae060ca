/*
 * Form kinds that layout commands pass when they open their window. Three are read once, at type
 * initialisation, from the protected-string lookup by number. The site component kind is a literal
 * constant.
 */
using ProtectedStrings = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// 各布置命令打开窗体时传入的窗体类型
    /// </summary>
    public static class EnumForm
    {
        public static readonly string StructuralColumnArrangementCommand = ProtectedStrings.ol99ukmDA(4154);

        public static readonly string RingBeamAutoCreateCommand = ProtectedStrings.ol99ukmDA(4164);

        public static readonly string LintelArrangementCommand = ProtectedStrings.ol99ukmDA(4172);

        public const string SiteComponentCommand = "场地构件布置";
    }
}
