// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.IntersectionResultArray.
namespace Autodesk.Revit.DB
{
    public class IntersectionResultArray : ApiArray<IntersectionResult>
    {
    }
}
