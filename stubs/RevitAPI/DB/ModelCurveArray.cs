// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ModelCurveArray.
namespace Autodesk.Revit.DB
{
    public class ModelCurveArray : ApiArray<ModelCurve>
    {
    }
}
