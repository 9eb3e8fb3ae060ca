// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Sketch, the profile and work plane of a form.
namespace Autodesk.Revit.DB
{
    public class Sketch : Element
    {
        public Sketch(Document document) : base(document) { }

        public CurveArrArray Profile { get; internal set; } = new CurveArrArray();
        public SketchPlane SketchPlane { get; internal set; }
    }
}
