/*
 * One row of the flat technique tree, linked to its parent row by Id.
 */
using Sollanix.BIM.Decoration.Modeling.DataManager;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem
{
    /// <summary>
    /// 工艺库树中的一行：工艺类型(根，ParentId为-1)、小类，或一项工艺(DataItem非空)
    /// </summary>
    public class TechnologyDepotTreeItem
    {
        /// <summary>
        /// Equals the row's index in DepotTreeList.
        /// </summary>
        public int Id { get; set; }

        public int ParentId { get; set; }

        public string Name { get; set; }

        public TechnologyDepot DataItem { get; set; }
    }
}
