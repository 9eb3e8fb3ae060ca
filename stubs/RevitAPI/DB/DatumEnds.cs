// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DatumEnds, the start (End0) or end (End1) of a grid or level line.
namespace Autodesk.Revit.DB
{
    public enum DatumEnds { End0 = 0, End1 = 1 }
}
