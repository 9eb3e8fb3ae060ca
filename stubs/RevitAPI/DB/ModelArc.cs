// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ModelArc, a model arc.
namespace Autodesk.Revit.DB
{
    public class ModelArc : ModelCurve
    {
        public ModelArc(Document document) : base(document) { }
    }
}
