// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.TreeListView, the tree view of a grid: rows are
// nested by KeyFieldName and ParentFieldName, and CustomColumnSort lets the code order a column.
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    public class TreeListView : DataViewBase
    {
        public event TreeListCustomColumnSortEventHandler CustomColumnSort;

        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }

        internal int? CompareCustom(object value1, object value2)
        {
            var args = new TreeListCustomColumnSortEventArgs(value1, value2);
            CustomColumnSort?.Invoke(this, args);
            return args.Handled ? args.Result : (int?)null;
        }
    }
}
