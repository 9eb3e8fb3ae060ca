// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Events.DocumentChangedEventArgs, what a committed transaction changed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly ICollection<ElementId> added, modified, deleted;
        private readonly string transactionName;

        internal DocumentChangedEventArgs(string transactionName, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            this.transactionName = transactionName;
            this.added = added;
            this.modified = modified;
            this.deleted = deleted;
        }

        /// <summary>
        /// Revit's args also give GetModifiedElementIds and GetTransactionNames, but this stub
        /// gives only added and deleted ids.
        /// </summary>
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
    }
}
