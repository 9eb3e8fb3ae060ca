// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureMessageAccessor, a failure met while a transaction ends.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FailureMessageAccessor
    {
        private readonly FailureMessage message;

        internal FailureMessageAccessor(FailureMessage message) { this.message = message; }

        internal FailureMessage Message => message;
        public FailureSeverity GetSeverity() => message.Severity;
        public FailureDefinitionId GetFailureDefinitionId() => message.Id;
        public string GetDescriptionText() => message.Description;
        public ICollection<ElementId> GetFailingElementIds() => message.FailingElements;
        /// <summary>
        /// Any error counts as resolvable here; Revit asks the failure definition's resolutions.
        /// </summary>
        public bool HasResolutions() => message.Severity == FailureSeverity.Error;
    }
}
