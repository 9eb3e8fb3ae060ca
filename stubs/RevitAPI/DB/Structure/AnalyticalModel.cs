// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.AnalyticalModel; the stand-in makes none.
namespace Autodesk.Revit.DB.Structure
{
    public abstract class AnalyticalModel : Element
    {
        protected AnalyticalModel(Document document) : base(document) { }

        public Curve GetCurve() => (Location as LocationCurve)?.Curve;
    }
}
