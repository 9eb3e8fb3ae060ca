/*
 * Names the five styles a button entry can take, separator included.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Revit.Model
{
    public enum ButtonStyles
    {
        Separator,
        Large,
        Pushdown,
        Stacked,
        Split
    }
}
