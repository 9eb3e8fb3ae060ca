// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.DuctShape.
namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctShape { Round = 0, Rectangular = 1, Oval = 2 }
}
