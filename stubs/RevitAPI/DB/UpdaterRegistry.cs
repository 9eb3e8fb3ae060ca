// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.UpdaterRegistry. Registered updaters run when a transaction
// commits, with the elements its changes that pass their triggers.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class UpdaterRegistry
    {
        private static readonly List<IUpdater> Updaters = new List<IUpdater>();
        private static readonly List<(UpdaterId Id, ElementFilter Filter, ChangeType Change)> Triggers = new List<(UpdaterId, ElementFilter, ChangeType)>();

        public static void RegisterUpdater(IUpdater updater)
        {
            if (IsUpdaterRegistered(updater.GetUpdaterId())) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.");
            Updaters.Add(updater);
        }

        public static bool IsUpdaterRegistered(UpdaterId id) => Updaters.Any(u => u.GetUpdaterId().Guid == id.Guid);

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            if (!IsUpdaterRegistered(id)) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
            Triggers.Add((id, filter, change));
        }

        /// <summary>Runs each updater whose triggers the changes meet.</summary>
        internal static void Run(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            foreach (IUpdater updater in Updaters.OrderBy(u => u.GetChangePriority()).ToList())
            {
                var mine = Triggers.Where(t => t.Id.Guid == updater.GetUpdaterId().Guid).ToList();
                bool Passes(ElementId id, System.Func<ChangeType, bool> kind) =>
                    document.GetElement(id) is Element e && mine.Any(t => kind(t.Change) && t.Filter.PassesFilter(e));
                List<ElementId> a = added.Where(id => Passes(id, c => c.Addition)).ToList();
                List<ElementId> m = modified.Where(id => Passes(id, c => c.Modification)).ToList();
                List<ElementId> d = deleted.Where(id => mine.Any(t => t.Change.Deletion)).ToList();
                if (a.Count + m.Count + d.Count > 0) updater.Execute(new UpdaterData(document, a, m, d));
            }
        }
    }
}
