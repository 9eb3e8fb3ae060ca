// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.GridCellContentPresenter, the element showing a cell.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class GridCellContentPresenter : ContentPresenter
    {
    }
}
