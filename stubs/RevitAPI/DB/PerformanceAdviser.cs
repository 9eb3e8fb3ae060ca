// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PerformanceAdviser, keeping the registered rules and the
// warnings they post.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PerformanceAdviser
    {
        private static readonly PerformanceAdviser Instance = new PerformanceAdviser();
        private readonly List<(PerformanceAdviserRuleId Id, IPerformanceAdviserRule Rule)> rules = new List<(PerformanceAdviserRuleId, IPerformanceAdviserRule)>();
        /// <summary>The warnings the rules have posted.</summary>
        internal List<FailureMessage> Posted { get; } = new List<FailureMessage>();

        public static PerformanceAdviser GetPerformanceAdviser() => Instance;

        public void AddRule(PerformanceAdviserRuleId id, IPerformanceAdviserRule rule)
        {
            if (rules.Any(r => r.Id.Guid == id.Guid)) throw new Autodesk.Revit.Exceptions.ArgumentException("A rule with that id is registered.");
            rules.Add((id, rule));
        }

        public void PostWarning(FailureMessage warning) => Posted.Add(warning);
    }
}
