/*
 * An expression-bodied property that returns one fixed ProductType member on every read and stores
 * nothing.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.QUAMEVIK.Common
{
    /// <summary>
    /// 业务标识：本插件登录、试用所用的产品类型
    /// </summary>
    public static class BussinessId
    {
        public static ProductType ProductType => ProductType.MEPReconstructToolkit;
    }
}
