// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.DockablePaneProviderData, what a dockable pane shows.
namespace Autodesk.Revit.UI
{
    public class DockablePaneProviderData
    {
    }
}
