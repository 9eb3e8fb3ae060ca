// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureDefinitionId, the id of a kind of failure.
using System;

namespace Autodesk.Revit.DB
{
    public class FailureDefinitionId
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
    }
}
