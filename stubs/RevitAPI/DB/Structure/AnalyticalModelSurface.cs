// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.AnalyticalModelSurface; the stand-in makes none.
namespace Autodesk.Revit.DB.Structure
{
    public abstract class AnalyticalModelSurface : AnalyticalModel
    {
        protected AnalyticalModelSurface(Document document) : base(document) { }
    }
}
