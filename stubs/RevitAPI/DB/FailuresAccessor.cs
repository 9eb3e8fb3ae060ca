// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailuresAccessor, the failures of a transaction being committed:
// warnings can be deleted, errors resolved (the stand-in resolves an error by deleting its failing elements).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FailuresAccessor
    {
        private readonly Document document;
        private readonly List<FailureMessage> failures;

        internal FailuresAccessor(Document document, List<FailureMessage> failures)
        {
            this.document = document;
            this.failures = failures;
        }

        public IList<FailureMessageAccessor> GetFailureMessages() => failures.Select(f => new FailureMessageAccessor(f)).ToList();

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() == FailureSeverity.Warning) failures.Remove(failure.Message);
        }

        public void ResolveFailure(FailureMessageAccessor failure)
        {
            document.Delete(failure.GetFailingElementIds().ToList());
            failures.Remove(failure.Message);
        }
    }
}
