// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.AutoGenerateColumnsMode, whether a grid adds
// columns for the fields of its items.
namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew
    }
}
