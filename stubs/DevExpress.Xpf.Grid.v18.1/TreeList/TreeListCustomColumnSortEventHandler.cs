// Stand-in for DevExpress.Xpf.Grid: the handler of TreeListView.CustomColumnSort.
namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListCustomColumnSortEventHandler(object sender, TreeListCustomColumnSortEventArgs e);
}
