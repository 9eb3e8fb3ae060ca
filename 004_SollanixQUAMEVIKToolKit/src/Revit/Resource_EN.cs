namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 事务名称
    /// </summary>
    public static class Resource_EN
    {
        public const string CommandTransactionName = "Recover Girder Join And Cut";

        public const string RemoveGriderJoinAndCutTransName = "Remove Girder Join And Cut";
    }
}
