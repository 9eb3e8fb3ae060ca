// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.DockablePane, a registered dockable pane.
namespace Autodesk.Revit.UI
{
    public class DockablePane
    {
        internal DockablePane() { }

        /// <summary>The stand-in shows no panes.</summary>
        public void Hide() { }
    }
}
