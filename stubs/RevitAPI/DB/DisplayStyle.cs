// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DisplayStyle.
namespace Autodesk.Revit.DB
{
    public enum DisplayStyle { Undefined = 0, Wireframe = 1, ShadingWithEdges = 4, Realistic = 6}
}
