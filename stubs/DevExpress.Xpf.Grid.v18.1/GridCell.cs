// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.GridCell, a cell of a grid: a row handle and a column.
namespace DevExpress.Xpf.Grid
{
    public class GridCell
    {
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }
}
