// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ModelCurve, a model line on a sketch plane.
namespace Autodesk.Revit.DB
{
    public class ModelCurve : CurveElement
    {
        public ModelCurve(Document document) : base(document) { }

        public SketchPlane SketchPlane { get; set; }
    }
}
