// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Location.
namespace Autodesk.Revit.DB
{
    public class Location
    {
    }
}
