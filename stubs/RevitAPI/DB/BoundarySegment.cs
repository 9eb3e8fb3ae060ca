// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BoundarySegment, a piece of a room's boundary and the element it runs along.
namespace Autodesk.Revit.DB
{
    public class BoundarySegment
    {
        private readonly Curve curve;

        internal BoundarySegment(Curve curve, ElementId elementId)
        {
            this.curve = curve;
            ElementId = elementId;
        }

        public ElementId ElementId { get; }
        public Curve GetCurve() => curve.Clone();
    }
}
