// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DistanceMeasuredFrom, whether a wall sweep's height counts from the wall's base or top.
namespace Autodesk.Revit.DB
{
    public enum DistanceMeasuredFrom { Base = 0, Top = 1 }
}
