// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.GridViewNavigationStyle, what the keyboard moves
// between in a grid view.
namespace DevExpress.Xpf.Grid
{
    public enum GridViewNavigationStyle
    {
        Row,
        Cell,
        None
    }
}
