// Stand-in for Autodesk AdWindows: Autodesk.Windows.PlugInTab, the kind of tab an add-in creates (the
// suite tells tabs apart by this type's name).
namespace Autodesk.Windows
{
    public class PlugInTab : RibbonTab
    {
    }
}
