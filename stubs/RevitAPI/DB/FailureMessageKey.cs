// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureMessageKey, the key of a posted failure.
namespace Autodesk.Revit.DB
{
    public class FailureMessageKey
    {
    }
}
