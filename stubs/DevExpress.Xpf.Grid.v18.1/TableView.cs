// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.TableView, the table view of a grid. Keeps the
// selected cells; the stand-in draws no cells, so it has no cell element to hand out.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class TableView : DataViewBase
    {
        private readonly List<GridCell> selectedCells = new List<GridCell>();

        public event CellValueChangedEventHandler CellValueChanged;

        public bool ShowGroupPanel { get; set; } = true;
        public bool AutoWidth { get; set; }

        public IList<GridCell> GetSelectedCells() => selectedCells.ToList();

        public void SelectCell(int rowHandle, GridColumn column)
        {
            if (!selectedCells.Any(c => c.RowHandle == rowHandle && c.Column == column))
                selectedCells.Add(new GridCell(rowHandle, column));
        }

        public void UnselectCell(int rowHandle, GridColumn column)
        {
            selectedCells.RemoveAll(c => c.RowHandle == rowHandle && c.Column == column);
        }

        internal void ClearSelectedCells() => selectedCells.Clear();

        public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, ColumnBase column) => null;
    }
}
