// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.StructuralFramingUtils: whether a framing end joins others.
namespace Autodesk.Revit.DB.Structure
{
    public static class StructuralFramingUtils
    {
        public static void AllowJoinAtEnd(FamilyInstance familyInstance, int end) => familyInstance.JoinDisallowedAtEnd[end] = false;
        public static void DisallowJoinAtEnd(FamilyInstance familyInstance, int end) => familyInstance.JoinDisallowedAtEnd[end] = true;
    }
}
