// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyType, a type of a family document and its parameter values.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FamilyType
    {
        internal FamilyType(string name) { Name = name; }

        public string Name { get; internal set; }
        internal Dictionary<FamilyParameter, object> Values { get; } = new Dictionary<FamilyParameter, object>();

        public bool HasValue(FamilyParameter familyParameter) => Values.ContainsKey(familyParameter);
        public double? AsDouble(FamilyParameter familyParameter) => Values.TryGetValue(familyParameter, out object v) && v is double d ? d : (double?)null;
        public int? AsInteger(FamilyParameter familyParameter) => Values.TryGetValue(familyParameter, out object v) && v is int i ? i : (int?)null;
        public string AsString(FamilyParameter familyParameter) => Values.TryGetValue(familyParameter, out object v) ? v as string : null;
        public ElementId AsElementId(FamilyParameter familyParameter) => Values.TryGetValue(familyParameter, out object v) ? v as ElementId : null;
    }
}
