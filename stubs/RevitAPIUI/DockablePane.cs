// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.DockablePane, a registered dockable pane.
namespace Autodesk.Revit.UI
{
    public class DockablePane
    {
        private bool shown = true;

        internal DockablePane(DockablePaneId id) { Id = id; }

        public DockablePaneId Id { get; }
        public void Show() => shown = true;
        public void Hide() => shown = false;
    }
}
