// Stand-in for DevExpress: ColumnSortMode, how a grid column compares its values when sorting.
namespace DevExpress.Xpf.Grid
{
    public enum ColumnSortMode
    {
        Default,
        Value,
        DisplayText,
        Custom
    }
}
