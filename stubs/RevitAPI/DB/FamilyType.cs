// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyType, a type of a family document and its parameter values.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FamilyType
    {
        internal FamilyType(string name) { Name = name; }

        public string Name { get; internal set; }
        internal Dictionary<FamilyParameter, object> Values { get; } = new Dictionary<FamilyParameter, object>();
    }
}
