/*
 * Chooses whether an adorner is placed inside or outside its element; Inside is 0, the default.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.AdornedControl
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
