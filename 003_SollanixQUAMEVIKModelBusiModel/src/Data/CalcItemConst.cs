/*
 * Holds constants for calculation items: the Chinese text "构件名称" ("component name") and a comma
 * separator.
 */
namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public static class CalcItemConst
    {
        public const string SCompName =
            "构件名称"
            ;

        /// <summary>
        /// Revit提资参数分割符号
        /// </summary>
        public const char RvtParamSplitSymbol = ',';
    }
}
