/*
 * Three string constants. A const is compiled into each caller, so a changed value needs its
 * callers rebuilt.
 */
namespace Sollanix.ModBIM.MEPModel.AppAddin
{
    /// <summary>
    /// 构件布置的类别，由布置命令传给构件布置窗口
    /// </summary>
    public static class CommonString
    {
        public const string InsertComponetArrangement = "MEP-构件布置";

        public const string ModifyComponetArrangement = "场地综合-构件布置";

        public const string CopyHoleComponetArrangement = "管综-装饰系统-装饰构件";
    }
}
