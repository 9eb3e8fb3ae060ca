// Stand-in for Autodesk AdWindows: Autodesk.Windows.RevitTab, the kind of tab Revit itself shows (the
// suite tells tabs apart by this type's name).
namespace Autodesk.Windows
{
    public class RevitTab : RibbonTab
    {
    }
}
