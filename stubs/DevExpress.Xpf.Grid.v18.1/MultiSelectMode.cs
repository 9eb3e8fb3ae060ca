// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.MultiSelectMode, what a grid selects.
namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode
    {
        None,
        Row,
        Cell
    }
}
