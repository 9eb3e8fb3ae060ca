// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurveArrArray, an array of curve arrays (profile loops).
namespace Autodesk.Revit.DB
{
    public class CurveArrArray : ApiArray<CurveArray>
    {
    }
}
