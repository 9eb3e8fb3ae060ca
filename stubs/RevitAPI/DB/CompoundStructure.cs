// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CompoundStructure, the layers of a wall, floor, roof or ceiling type.
namespace Autodesk.Revit.DB
{
    public class CompoundStructure
    {
    }
}
