/*
 * Holds the module's project name and the room-picking prompt shared by commands.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// 命令共用的常量
    /// </summary>
    public static class Constant
    {
        public const string ProjectName = "土建建模";

        public const string PickRoomTip = "请选择房间";
    }
}
