// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.CellContentPresenter, the element presenting a cell's content.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class CellContentPresenter : ContentPresenter
    {
    }
}
