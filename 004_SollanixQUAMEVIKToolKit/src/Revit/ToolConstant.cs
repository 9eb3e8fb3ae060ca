namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public static class ToolConstant
    {
        /// <summary>
        /// 房间立面视图名称的后缀
        /// </summary>
        public const string FLOOR_VIEW_NAME_PREFIX = "-立面";
    }
}
