// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FaceArray.
namespace Autodesk.Revit.DB
{
    public class FaceArray : ApiArray<Face>
    {
    }
}
