// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Attributes.JournalingAttribute and JournalingMode.
using System;

namespace Autodesk.Revit.Attributes
{
    public enum JournalingMode { UsingCommandData, NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; }
    }
}
