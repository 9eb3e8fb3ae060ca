using System.Collections.Generic;

namespace Sollanix.BIM.Decoration.Modeling.DataManager
{
    /// <summary>
    /// 工艺数据仓库：一套命名的工艺做法，类型为"垂直面"或"水平面"
    /// </summary>
    public class TechnologyDepot
    {
        /// <summary>
        /// 工艺名称
        /// </summary>
        public string TechnologyName { get; set; }

        /// <summary>
        /// 小类
        /// </summary>
        public string SubClass { get; set; }

        /// <summary>
        /// 工艺类型
        /// </summary>
        public string TechnologyType { get; set; }

        /// <summary>
        /// 各层做法
        /// </summary>
        public List<TechnologyItem> TechnologyList { get; set; } = new List<TechnologyItem>();
    }
}
