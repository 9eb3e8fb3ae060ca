using Autodesk.Revit.UI.Selection;


namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 相关类型的Listener接管管理
    /// </summary>
    public class ListenerManager
    {
        /// <summary>
        /// 当前Listener
        /// </summary>
        public static BaseListener CurrentListener = null;           
    }
}
