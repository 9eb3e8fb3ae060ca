// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.EdgeArray.
namespace Autodesk.Revit.DB
{
    public class EdgeArray : ApiArray<Edge>
    {
    }
}
