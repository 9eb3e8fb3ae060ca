// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Line. The raw parameter is the distance from Origin along the
// unit Direction; a bound line made from two points starts at the first (parameter 0) and ends at its length.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Line : Curve
    {
        private Line(XYZ origin, XYZ direction, double start, double end, bool bound)
        {
            Origin = origin;
            Direction = direction;
            this.start = start;
            this.end = end;
            IsBound = bound;
        }

        public XYZ Origin { get; private set; }
        public XYZ Direction { get; private set; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double length = endpoint1.DistanceTo(endpoint2);
            if (length < 1.0 / 256.0 / 100)
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, (endpoint2 - endpoint1) / length, 0, length, true);
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            if (direction.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentException("The direction is zero.");
            return new Line(origin, direction.Normalize(), 0, 0, false);
        }

        internal override XYZ PointAt(double t) => Origin + Direction * t;
        internal override XYZ DerivativeAt(double t, int order) => order == 1 ? Direction : XYZ.Zero;
        internal override double ParameterOf(XYZ point) => (point - Origin).DotProduct(Direction);
        internal override double ComputeLength() => end - start;
        internal override IList<XYZ> Polyline() => IsBound ? new List<XYZ> { GetEndPoint(0), GetEndPoint(1) } : new List<XYZ> { Origin, Origin + Direction };
        internal override Curve Copy() => new Line(Origin, Direction, start, end, IsBound) { GraphicsStyleId = GraphicsStyleId };

        public override Curve CreateTransformed(Transform transform)
        {
            XYZ origin = transform.OfPoint(Origin);
            XYZ direction = transform.OfVector(Direction);
            double scale = direction.GetLength();
            return new Line(origin, direction / scale, start * scale, end * scale, IsBound);
        }

        public override Curve CreateReversed()
        {
            if (!IsBound) return new Line(Origin, -Direction, 0, 0, false);
            return CreateBound(GetEndPoint(1), GetEndPoint(0));
        }
    }
}
