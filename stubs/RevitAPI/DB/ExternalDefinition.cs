// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ExternalDefinition, a parameter definition kept in a shared parameter file.
using System;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ParameterType type, Guid guid) : base(name)
        {
            ParameterType = type;
            GUID = guid;
        }

        public Guid GUID { get; }
        public bool UserModifiable { get; internal set; } = true;
        public bool Visible { get; internal set; } = true;
        public string Description { get; internal set; } = "";
    }
}
