// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.UpdaterData, what changed for an updater to react to.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class UpdaterData
    {
        private readonly ICollection<ElementId> added, modified;

        /// <summary>
        /// Deleted ids are ignored here, where Revit's UpdaterData also returns them.
        /// </summary>
        internal UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            Document = document;
            this.added = added;
            this.modified = modified;
        }

        private Document Document { get; }
        public Document GetDocument() => Document;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
    }
}
