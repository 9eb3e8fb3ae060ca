// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CylindricalHelix, a helix about an axis (the stand-in's elements make none).
using System;

namespace Autodesk.Revit.DB
{
    public class CylindricalHelix : Curve
    {
        private CylindricalHelix(XYZ basePoint, double radius, XYZ xVector, XYZ zVector, double pitch, double startAngle, double endAngle)
        {
            BasePoint = basePoint;
            Radius = radius;
            XVector = xVector.Normalize();
            ZVector = zVector.Normalize();
            YVector = ZVector.CrossProduct(XVector);
            Pitch = pitch;
            start = startAngle;
            end = endAngle;
        }

        /// <summary>
        /// Create normalises the two vectors and checks nothing, unlike Revit, which throws when
        /// the radius is not positive or xVector is not perpendicular to zVector.
        /// </summary>
        public static CylindricalHelix Create(XYZ basePoint, double radius, XYZ xVector, XYZ zVector, double pitch, double startAngle, double endAngle) =>
            new CylindricalHelix(basePoint, radius, xVector, zVector, pitch, startAngle, endAngle);

        public XYZ BasePoint { get; }
        public double Radius { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ ZVector { get; }
        public double Pitch { get; }

        internal override XYZ PointAt(double t) =>
            BasePoint + (XVector * Math.Cos(t) + YVector * Math.Sin(t)) * Radius + ZVector * (Pitch * t / (2 * Math.PI));

        internal override XYZ DerivativeAt(double t, int order) => order == 1
            ? (XVector * -Math.Sin(t) + YVector * Math.Cos(t)) * Radius + ZVector * (Pitch / (2 * Math.PI))
            : (XVector * Math.Cos(t) + YVector * Math.Sin(t)) * -Radius;

        internal override double ParameterOf(XYZ point)
        {
            // The nearest of the sampled parameters.
            double best = start, bestDist = double.MaxValue;
            for (int i = 0; i <= 256; i++)
            {
                double t = start + (end - start) * i / 256;
                double d = PointAt(t).DistanceTo(point);
                if (d < bestDist) { bestDist = d; best = t; }
            }
            return best;
        }

        internal override Curve Copy() => new CylindricalHelix(BasePoint, Radius, XVector, ZVector, Pitch, start, end) { IsBound = IsBound };

        public override Curve CreateTransformed(Transform transform) =>
            new CylindricalHelix(transform.OfPoint(BasePoint), Radius, transform.OfVector(XVector), transform.OfVector(ZVector), Pitch, start, end);

        public override Curve CreateReversed() =>
            new CylindricalHelix(BasePoint, Radius, XVector, -ZVector, Pitch, -end, -start);
    }
}
