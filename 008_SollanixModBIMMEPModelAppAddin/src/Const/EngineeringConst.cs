/*
 * Holds the name of the quick connect transaction.
 */
namespace Sollanix.ModBIM.MEPModel.AppAddin
{
    public static class EngineeringConst
    {
        public const string SpeedConnectTransactionName = "模型加深-快速连接";
    }
}
