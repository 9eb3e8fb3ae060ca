using Autodesk.Revit.DB.Architecture;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem
{
    /// <summary>
    /// 房间查找列表中的一行
    /// </summary>
    public class RoomFindViewModelItem
    {
        /// <summary>
        /// 房间
        /// </summary>
        public Room RoomElement { get; set; }
    }
}
