// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.GridColumn, a column of a GridControl.
namespace DevExpress.Xpf.Grid
{
    public class GridColumn : ColumnBase
    {
    }
}
