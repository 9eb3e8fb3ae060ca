// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ShellLayerType, a wall's exterior or interior side.
namespace Autodesk.Revit.DB
{
    public enum ShellLayerType { Exterior = 0, Interior = 1 }
}
