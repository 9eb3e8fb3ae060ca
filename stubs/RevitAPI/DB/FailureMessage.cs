// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureMessage, a failure to post; its severity and description
// come from the registered failure definition.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { Id = id; }

        internal FailureDefinitionId Id { get; }
        internal FailureSeverity Severity => FailureDefinition.Registered.TryGetValue(Id.Guid, out FailureDefinition d) ? d.Severity : FailureSeverity.Warning;
        internal string Description => FailureDefinition.Registered.TryGetValue(Id.Guid, out FailureDefinition d) ? d.Description : "";
        internal ICollection<ElementId> FailingElements { get; private set; } = new List<ElementId>();

        public FailureMessage SetFailingElements(ICollection<ElementId> idsToReport)
        {
            FailingElements = idsToReport;
            return this;
        }
    }
}
