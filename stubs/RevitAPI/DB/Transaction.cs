// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Transaction. One transaction at a time per
// document, as in Revit; a rollback does not undo the changes in the stand-in's store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Transaction : IDisposable
    {
        private readonly Document document;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public Transaction(Document document) : this(document, "") { }
        public Transaction(Document document, string name)
        {
            this.document = document ?? throw new ArgumentNullException(nameof(document));
            this.name = name;
        }

        private FailureHandlingOptions failureOptions = new FailureHandlingOptions();
        internal List<ElementId> Added { get; } = new List<ElementId>();
        internal List<ElementId> Modified { get; } = new List<ElementId>();
        internal List<ElementId> Deleted { get; } = new List<ElementId>();

        public FailureHandlingOptions GetFailureHandlingOptions() => failureOptions.Copy();
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => failureOptions = options.Copy();
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;

        public TransactionStatus Start(string name)
        {
            this.name = name;
            return Start();
        }

        /// <summary>
        /// Starts even with an empty name, where Revit's Start throws InvalidOperationException
        /// while the transaction has no valid name.
        /// </summary>
        public TransactionStatus Start()
        {
            if (status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already started.");
            if (document.OpenTransaction != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is open in this document.");
            document.OpenTransaction = this;
            return status = TransactionStatus.Started;
        }

        /// <summary>
        /// Commits, after the registered updaters have seen the changes; the stand-in raises no failures, so the failures
        /// preprocessor is not called.
        /// </summary>
        public TransactionStatus Commit()
        {
            if (Added.Count + Modified.Count + Deleted.Count > 0)
                UpdaterRegistry.Run(document, Added.Distinct().ToList(), Modified.Distinct().Except(Added).ToList(), Deleted.Distinct().ToList());
            TransactionStatus result = End(TransactionStatus.Committed);
            if (Added.Count + Modified.Count + Deleted.Count > 0)
                document.Application?.RaiseDocumentChanged(new Autodesk.Revit.DB.Events.DocumentChangedEventArgs(name,
                    Added.Distinct().ToList(), Modified.Distinct().Except(Added).Except(Deleted).ToList(), Deleted.Distinct().ToList()));
            return result;
        }
        public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

        private TransactionStatus End(TransactionStatus result)
        {
            if (status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not started.");
            document.OpenTransaction = null;
            return status = result;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }
}
