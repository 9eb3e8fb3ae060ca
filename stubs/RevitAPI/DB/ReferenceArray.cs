// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ReferenceArray.
namespace Autodesk.Revit.DB
{
    public class ReferenceArray : ApiArray<Reference>
    {
    }
}
