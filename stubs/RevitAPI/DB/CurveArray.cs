// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurveArray.
namespace Autodesk.Revit.DB
{
    public class CurveArray : ApiArray<Curve>
    {
    }
}
