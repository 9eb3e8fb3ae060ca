using System.Collections.Generic;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.DataManager;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem
{
    /// <summary>
    /// 按房间装修的一个面：立面(房间边界构件)、天花板或地板，及其工艺做法与标高
    /// </summary>
    public class BasedRoomDecorationItem
    {
        /// <summary>
        /// 名称：立面N、天花板、地板
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        /// 面类型：垂直面或水平面
        /// </summary>
        public string ElementType { get; set; }

        /// <summary>
        /// 立面的边界构件；天花板与地板为null
        /// </summary>
        public ElementId ElementId { get; set; }

        /// <summary>
        /// 工艺做法，未设置时为null
        /// </summary>
        public List<TechnologyItem> TechnologyItemList { get; set; }

        /// <summary>
        /// 底部标高
        /// </summary>
        public Level BaseLevel { get; set; }

        /// <summary>
        /// 顶部标高
        /// </summary>
        public Level TopLevel { get; set; }
    }
}
