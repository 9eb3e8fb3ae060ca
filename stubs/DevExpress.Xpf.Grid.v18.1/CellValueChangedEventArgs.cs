// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.CellValueChangedEventArgs, the event of a cell
// value having changed.
using System;

namespace DevExpress.Xpf.Grid
{
    public class CellValueChangedEventArgs : EventArgs
    {
    }
}
