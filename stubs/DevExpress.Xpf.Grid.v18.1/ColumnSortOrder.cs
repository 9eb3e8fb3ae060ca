// Stand-in for DevExpress: ColumnSortOrder, the direction a grid column sorts in.
namespace DevExpress.Xpf.Grid
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}
