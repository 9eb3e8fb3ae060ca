/*
 * Code-behind for a tree list bound to a TechnologyDepotViewModel, holding a name-validation
 * handler and a custom sort handler. Validation first rejects empty names, then checks duplicates
 * against the view model's currently selected tree item. A selected item that carries a technology
 * record (DataItem) is compared with other records by name, subclass and type. One without a
 * record and with a ParentId other than -1 is compared with sibling nodes by name. Sorting hands
 * each pair of cell values to TechnologyDepotHelper.CommonStringCompare.
 */
namespace Sollanix.BIM.Decoration.Modeling.Control
{
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Grid.TreeList;
    using Sollanix.BIM.Decoration.Modeling.DataManager;
    using Sollanix.BIM.Decoration.Modeling.Utils;
    using Sollanix.BIM.Decoration.Modeling.ViewModel;
    using System;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// TechnologyDepotTreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class TechnologyDepotTreeControl : UserControl
    {
        public TechnologyDepotTreeControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 名称的验证逻辑
        /// 1）不能为空
        /// 2）工艺：工艺名称 + 工艺类型 + 小类名称都一样视为重复；小类：同一父级下名称一样视为重复
        /// </summary>
        private void ValidateTechnologyName(object sender, ValidationEventArgs e)
        {
            // A null value passes unchecked; only a non-null value whose text is empty is rejected
            // here.
            if (e.Value == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(e.Value.ToString()))
            {
                e.ErrorContent = "名称和小类不能为空，请修改！！！";
                e.IsValid = false;
                return;
            }

            var vm = DataContext as TechnologyDepotViewModel;
            var curSelectedTreeVm = vm?.CurSelectedDepotTreeItem;
            if (curSelectedTreeVm?.DataItem != null)
            {
                // Subclass nodes without a DataItem are dropped, so only technology records take
                // part in the comparison.
                var depotList = vm.DepotTreeList.Where((item) =>
                {
                    return item.DataItem != null;
                }).Select((item) =>
                {
                    return item.DataItem;
                }).ToList();

                TechnologyDepot curDepotModel = curSelectedTreeVm.DataItem;
                int iCount = 0;
                foreach (var depot in depotList)
                {
                    // The edited row's own record is skipped; any other match of name, subclass and
                    // type is a duplicate.
                    if (!ReferenceEquals(depot, curDepotModel) &&
                        depot.TechnologyName.Equals(e.Value.ToString()) &&
                        depot.SubClass.Equals(curDepotModel.SubClass) &&
                        depot.TechnologyType.Equals(curDepotModel.TechnologyType))
                    {
                        iCount++;
                    }
                }

                if (iCount > 0)
                {
                    e.ErrorContent = "已存在相同的工艺名称，请修改！！！";
                    e.IsValid = false;
                    return;
                }
            }
            else if (curSelectedTreeVm?.ParentId != -1)
            {
                int iCount = 0;
                foreach (var item in vm.DepotTreeList)
                {
                    if (!ReferenceEquals(item, curSelectedTreeVm) &&
                        item.Name.Equals(e.Value.ToString()) &&
                        item.ParentId == curSelectedTreeVm?.ParentId)
                    {
                        iCount++;
                    }
                }

                // The edited row is skipped, so any match is a duplicate.
                if (iCount > 0)
                {
                    e.ErrorContent = "已存在相同的小类名称，请修改！！！";
                    e.IsValid = false;
                    return;
                }
            }
        }

        /// <summary>
        /// 自定义树型数据排序的处理
        /// </summary>
        private void TreeListViewCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            try
            {
                // A non-string value makes the cast throw; the catch below then reports the pair
                // as equal so sorting goes on.
                string name1 = (string)e.Value1;
                string name2 = (string)e.Value2;
                e.Result = TechnologyDepotHelper.CommonStringCompare(name1, name2);
                // Handled tells the tree list to use this Result in place of its built-in
                // comparison.
                e.Handled = true;
            }
            catch(Exception)
            {
                e.Result = 0;
                e.Handled = true;
            }
        }
    }
}
