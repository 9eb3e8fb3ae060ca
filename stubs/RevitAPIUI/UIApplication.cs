// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIApplication; holds the active document and the ribbon it is
// given. RibbonTabNames (the stand-in's own) lets a host list the tabs; panels and items list as in Revit.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        private UIDocument activeUIDocument;

        public UIDocument ActiveUIDocument
        {
            get => activeUIDocument;
            set
            {
                activeUIDocument = value;
                if (value != null) value.Application = this;
            }
        }

        internal Ribbon Ribbon { get; } = new Ribbon();
        public IEnumerable<string> RibbonTabNames => Ribbon.TabNames;

        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        internal void RaiseViewActivated(View previous, View current) => ViewActivated?.Invoke(this, new ViewActivatedEventArgs(previous, current));

        /// <summary>
        /// The stand-in's own: what Revit does when it is idle. Raises Idling, then runs the external events raised
        /// since, with this application.
        /// </summary>
        public void RaiseIdling()
        {
            Idling?.Invoke(this, new IdlingEventArgs());
            List<ExternalEvent> due = ExternalEvent.Raised.ToList();
            ExternalEvent.Raised.Clear();
            foreach (ExternalEvent e in due) e.Run(this);
        }

        /// <summary>The commands posted, to run after the add-in returns (the stand-in keeps them; it has no Revit commands to run).</summary>
        internal List<RevitCommandId> PostedCommands { get; } = new List<RevitCommandId>();
        public bool CanPostCommand(RevitCommandId commandId) => commandId != null;
        public void PostCommand(RevitCommandId commandId) => PostedCommands.Add(commandId);

        internal Dictionary<DockablePaneId, DockablePane> DockablePanes { get; } = new Dictionary<DockablePaneId, DockablePane>();

        public DockablePane GetDockablePane(DockablePaneId id) =>
            DockablePanes.TryGetValue(id, out DockablePane pane) ? pane
            : throw new Autodesk.Revit.Exceptions.InvalidOperationException("No dockable pane is registered with that id.");

        public void CreateRibbonTab(string tabName) => Ribbon.CreateTab(tabName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => Ribbon.CreatePanel(tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => Ribbon.GetPanels(tabName);
    }
}
