// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureMessage, a failure to post to a document.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { Id = id; }

        internal FailureDefinitionId Id { get; }
        internal FailureSeverity Severity { get; set; } = FailureSeverity.Warning;
        internal string Description { get; set; } = "";
        internal ICollection<ElementId> FailingElements { get; private set; } = new List<ElementId>();

        public FailureMessage SetFailingElements(ICollection<ElementId> idsToReport)
        {
            FailingElements = idsToReport;
            return this;
        }
    }
}
