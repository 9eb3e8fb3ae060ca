// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurveElement, an element that is a curve (model and detail lines).
namespace Autodesk.Revit.DB
{
    public class CurveElement : Element
    {
        public CurveElement(Document document) : base(document) { }

        public Curve GeometryCurve
        {
            get => (Location as LocationCurve)?.Curve;
            set => Location = new LocationCurve(value);
        }
    }
}
