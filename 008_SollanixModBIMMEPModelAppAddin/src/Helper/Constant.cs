/*
 * One constant: the name of the transaction that hides layers.
 */
namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    public static class Constant
    {
        /// <summary>
        /// 隐藏图层的事务名称
        /// </summary>
        public const string CTrans = "隐藏图层";
    }
}
