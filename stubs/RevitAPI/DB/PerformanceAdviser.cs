// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PerformanceAdviser, running registered rules over a document and
// collecting the warnings they post.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PerformanceAdviser
    {
        private static readonly PerformanceAdviser Instance = new PerformanceAdviser();
        private readonly List<(PerformanceAdviserRuleId Id, IPerformanceAdviserRule Rule)> rules = new List<(PerformanceAdviserRuleId, IPerformanceAdviserRule)>();
        private List<FailureMessage> posted = new List<FailureMessage>();

        public static PerformanceAdviser GetPerformanceAdviser() => Instance;

        public void AddRule(PerformanceAdviserRuleId id, IPerformanceAdviserRule rule)
        {
            if (rules.Any(r => r.Id.Guid == id.Guid)) throw new Autodesk.Revit.Exceptions.ArgumentException("A rule with that id is registered.");
            rules.Add((id, rule));
        }

        public void DeleteRule(PerformanceAdviserRuleId id) => rules.RemoveAll(r => r.Id.Guid == id.Guid);
        public IList<PerformanceAdviserRuleId> GetAllRuleIds() => rules.Select(r => r.Id).ToList();

        public void PostWarning(FailureMessage warning) => posted.Add(warning);

        /// <summary>Runs the rules over the document's elements and gives back the warnings they posted.</summary>
        public IList<FailureMessage> ExecuteRules(Document document, IList<PerformanceAdviserRuleId> rulesToExecute)
        {
            posted = new List<FailureMessage>();
            foreach (var (id, rule) in rules.Where(r => rulesToExecute.Any(x => x.Guid == r.Id.Guid)))
            {
                rule.InitCheck(document);
                if (rule.WillCheckElements())
                {
                    ElementFilter filter = rule.GetElementFilter(document);
                    foreach (Element e in new FilteredElementCollector(document).WherePasses(filter)) rule.ExecuteElementCheck(document, e);
                }
                rule.FinalizeCheck(document);
            }
            return posted;
        }
    }
}
