// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.TransactionGroup, transactions grouped into one undo step; the
// stand-in's store keeps what they did either way.
using System;

namespace Autodesk.Revit.DB
{
    public class TransactionGroup : IDisposable
    {
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document) : this(document, "") { }
        public TransactionGroup(Document document, string name)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Name = name;
        }

        internal Document Document { get; }
        internal string Name { get; private set; }
        public TransactionStatus GetStatus() => status;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;

        public TransactionStatus Start(string name)
        {
            Name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The group has already started.");
            if (Document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is open in the document.");
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        /// <summary>
        /// Ends exactly as Commit does, where Revit's Assimilate also merges the group's
        /// transactions into one undo step named for the group.
        /// </summary>
        public TransactionStatus Assimilate() => End(TransactionStatus.Committed);
        public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

        private TransactionStatus End(TransactionStatus result)
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The group has not started.");
            if (Document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction in the group is still open.");
            return status = result;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started && !Document.IsModifiable) RollBack();
        }
    }
}
