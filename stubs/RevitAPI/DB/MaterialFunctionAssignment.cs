// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MaterialFunctionAssignment, the role of a compound structure layer.
namespace Autodesk.Revit.DB
{
    public enum MaterialFunctionAssignment { None = 0, Structure = 1, Insulation = 3}
}
