/*
 * Builds a flat, parent-linked row list for a three-level tree from technique records: one root
 * per technique type, one child per sub-class under that type, and one leaf per technique. Each
 * row's Id is the list's Count just before the row is added. So every Id equals the row's index,
 * and a parent row always comes before its children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 工艺库树的数据上下文：工艺类型 > 小类 > 工艺
    /// </summary>
    public class TechnologyDepotViewModel : DevBaseViewModel
    {
        public TechnologyDepotViewModel(List<TechnologyDepot> depots)
        {
            DepotTreeList = new ObservableCollection<TechnologyDepotTreeItem>();
            // Keys are used only during construction. A sub-class key joins the type and the
            // sub-class with a newline, so the same sub-class name under two different types
            // produces two separate nodes.
            var nodes = new Dictionary<string, TechnologyDepotTreeItem>();
            foreach (var depot in depots)
            {
                // A null TechnologyType throws from the dictionary lookup. A null SubClass becomes
                // an empty part of its key.
                var type = GetNode(nodes, depot.TechnologyType, depot.TechnologyType, -1);
                var subClass = GetNode(nodes, depot.TechnologyType + "\n" + depot.SubClass, depot.SubClass, type.Id);
                // For example, depots (Wall, Tile, A) and (Wall, Tile, B) produce rows 0 Wall
                // (parent -1), 1 Tile (parent 0), 2 A (parent 1), and 3 B (parent 1).
                DepotTreeList.Add(new TechnologyDepotTreeItem { Id = DepotTreeList.Count, ParentId = subClass.Id, Name = depot.TechnologyName, DataItem = depot });
            }
        }

        /// <summary>
        /// 树的全部行
        /// </summary>
        public ObservableCollection<TechnologyDepotTreeItem> DepotTreeList { get; }

        /// <summary>
        /// 当前选中的行
        /// </summary>
        public TechnologyDepotTreeItem CurSelectedDepotTreeItem
        {
            get => GetProperty(() => CurSelectedDepotTreeItem);
            set => SetProperty(() => CurSelectedDepotTreeItem, value);
        }

        private TechnologyDepotTreeItem GetNode(Dictionary<string, TechnologyDepotTreeItem> nodes, string key, string name, int parentId)
        {
            if (!nodes.TryGetValue(key, out var node))
            {
                // A root node gets -1 as its ParentId.
                node = new TechnologyDepotTreeItem { Id = DepotTreeList.Count, ParentId = parentId, Name = name };
                nodes.Add(key, node);
                DepotTreeList.Add(node);
            }
            return node;
        }
    }
}
