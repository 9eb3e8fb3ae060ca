// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureDefinition, a kind of failure registered by id with its
// severity and description; posted failures take them from here.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FailureDefinition
    {
        internal static readonly Dictionary<Guid, FailureDefinition> Registered = new Dictionary<Guid, FailureDefinition>();

        private FailureDefinition(FailureSeverity severity, string messageString)
        {
            Severity = severity;
            Description = messageString;
        }

        internal FailureSeverity Severity { get; }
        internal string Description { get; }

        public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString)
        {
            if (Registered.ContainsKey(id.Guid)) throw new Autodesk.Revit.Exceptions.ArgumentException("The failure definition id is already registered.");
            return Registered[id.Guid] = new FailureDefinition(severity, messageString);
        }
    }
}
