// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.GridCellValidationEventArgs, a cell value being
// validated together with its row. Derives from no WPF type, so view models that read it load under Mono.
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
    public class GridCellValidationEventArgs : ValidationEventArgs
    {
        public GridCellValidationEventArgs(object value, object row)
            : base(value)
        {
            Row = row;
        }

        public object Row { get; }
    }
}
