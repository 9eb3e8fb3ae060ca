// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SetComparisonResult, how two curves or a curve and a face meet.
namespace Autodesk.Revit.DB
{
    public enum SetComparisonResult
    {
        Disjoint = 8,
        Overlap = 16,
        Subset = 32,
        Superset = 64,
        Equal = 128,
    }
}
