// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.CellValueChangedEventArgs, the cell whose value
// was changed and its new value.
using System;

namespace DevExpress.Xpf.Grid
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
}
