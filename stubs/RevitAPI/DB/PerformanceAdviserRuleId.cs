// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PerformanceAdviserRuleId.
using System;

namespace Autodesk.Revit.DB
{
    public class PerformanceAdviserRuleId
    {
        public PerformanceAdviserRuleId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
    }
}
