// Stand-in for Autodesk AdWindows: Autodesk.Windows.RibbonItemSize, how large a ribbon item is shown.
namespace Autodesk.Windows
{
    public enum RibbonItemSize
    {
        Standard,
        Large
    }
}
