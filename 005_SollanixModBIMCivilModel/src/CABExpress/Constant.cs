/*
 * Holds the name of the lintel template family, a generic model.
 */
namespace Sollanix.ModBIM.CivilModel.CABExpress
{
    public static class Constant
    {
        /// <summary>
        /// 过梁模板族名（常规模型）
        /// </summary>
        public const string FamilyName = "过梁";
    }
}
