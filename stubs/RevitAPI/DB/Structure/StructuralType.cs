// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.StructuralType.
namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0, Beam = 1, Column = 3, UnknownFraming = 5 }
}
