// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Arc. The raw parameter is the angle (radians) from XDirection
// toward YDirection about Normal; an unbound arc is the full circle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Arc : Curve
    {
        private Arc(XYZ center, double radius, XYZ xAxis, XYZ yAxis, double start, double end)
        {
            Center = center;
            Radius = radius;
            XDirection = xAxis;
            YDirection = yAxis;
            Normal = xAxis.CrossProduct(yAxis).Normalize();
            this.start = start;
            this.end = end;
        }

        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        public XYZ Normal { get; }
        public override bool IsCyclic => true;

        /// <summary>The arc from the first end to the second through the point on it.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = pointOnArc - end0, b = end1 - pointOnArc;
            XYZ n = a.CrossProduct(b);
            if (n.GetLength() < 1e-12 * Math.Max(1, a.GetLength() * b.GetLength()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The points are collinear.");
            n = n.Normalize();
            // The circumcenter of the three points, relative to end0: (|u|²v − |v|²u) × (u × v) / (2|u × v|²).
            XYZ u = end1 - end0, v = pointOnArc - end0;
            XYZ w = u.CrossProduct(v);
            XYZ center = end0 + (v * u.DotProduct(u) - u * v.DotProduct(v)).CrossProduct(w) / (2 * w.DotProduct(w));
            double radius = center.DistanceTo(end0);
            XYZ x = (end0 - center).Normalize();
            XYZ y = n.CrossProduct(x);
            double angle = AngleAbout(end1 - center, x, y);
            if (angle < 1e-12) angle = 2 * Math.PI;
            return new Arc(center, radius, x, y, 0, angle);
        }

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (radius <= 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The radius must be positive.");
            if (endAngle <= startAngle) throw new Autodesk.Revit.Exceptions.ArgumentException("The end angle must be greater than the start angle.");
            // Revit requires unit, perpendicular axes and throws otherwise; here they are
            // normalized and made perpendicular instead.
            XYZ x = xAxis.Normalize();
            XYZ y = (yAxis - x * yAxis.DotProduct(x)).Normalize();
            return new Arc(center, radius, x, y, startAngle, endAngle);
        }

        private static double AngleAbout(XYZ v, XYZ x, XYZ y)
        {
            double a = Math.Atan2(v.DotProduct(y), v.DotProduct(x));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        internal override XYZ PointAt(double t) => Center + (XDirection * Math.Cos(t) + YDirection * Math.Sin(t)) * Radius;

        internal override XYZ DerivativeAt(double t, int order) => order == 1
            ? (XDirection * -Math.Sin(t) + YDirection * Math.Cos(t)) * Radius
            : (XDirection * Math.Cos(t) + YDirection * Math.Sin(t)) * -Radius;

        /// <summary>The angle of the point about the center, in [start, start + 2π).</summary>
        internal override double ParameterOf(XYZ point)
        {
            double a = AngleAbout(point - Center, XDirection, YDirection);
            double k = Math.Floor((start - a) / (2 * Math.PI)) + 1;
            a += k * 2 * Math.PI;
            return a - 2 * Math.PI >= start - 1e-12 ? a - 2 * Math.PI : a;
        }

        internal override double ClampToRange(double t)
        {
            if (!IsBound || t <= end) return t;
            return t - end < start + 2 * Math.PI - t ? end : start;
        }

        internal override double ComputeLength() => Radius * (end - start);

        internal override IList<XYZ> Polyline()
        {
            double s = IsBound ? start : 0, e = IsBound ? end : 2 * Math.PI;
            double step = Math.Min(Math.PI / 16, 2 * Math.Acos(Math.Max(-1, 1 - 0.002 / Radius)));
            int n = Math.Max(2, (int)Math.Ceiling((e - s) / step));
            return Enumerable.Range(0, n + 1).Select(i => PointAt(s + (e - s) * i / n)).ToList();
        }

        internal override Curve Copy()
        {
            var copy = new Arc(Center, Radius, XDirection, YDirection, start, end) { GraphicsStyleId = GraphicsStyleId };
            copy.IsBound = IsBound;
            return copy;
        }

        public override void MakeUnbound()
        {
            base.MakeUnbound();
            start = 0;
            end = 2 * Math.PI;
        }

        public override Curve CreateTransformed(Transform transform)
        {
            XYZ x = transform.OfVector(XDirection), y = transform.OfVector(YDirection);
            double scale = x.GetLength();
            var arc = new Arc(transform.OfPoint(Center), Radius * scale, x / scale, y / scale, start, end);
            arc.IsBound = IsBound;
            return arc;
        }

        /// <summary>The same points run from the other end: the normal flips.</summary>
        public override Curve CreateReversed()
        {
            var arc = new Arc(Center, Radius, XDirection, -YDirection, -end, -start);
            arc.IsBound = IsBound;
            return arc;
        }
    }
}
