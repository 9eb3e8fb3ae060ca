// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.EdgeArrayArray.
namespace Autodesk.Revit.DB
{
    public class EdgeArrayArray : ApiArray<EdgeArray>
    {
    }
}
