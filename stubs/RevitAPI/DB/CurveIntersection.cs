// Stand-in for Autodesk RevitAPI: the stand-in's own computation behind Curve.Intersect for lines and arcs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class CurveIntersection
    {
        private const double Tol = Curve.Tolerance;

        /// <summary>Points where the two curves cross, within both curves' bounds (not for curves that run together).</summary>
        internal static IEnumerable<XYZ> Points(Curve a, Curve b)
        {
            IEnumerable<XYZ> candidates;
            if (a is Line la && b is Line lb) candidates = LineLine(la, lb);
            else if (a is Line l1 && b is Arc c1) candidates = LineCircle(l1.Origin, l1.Direction, c1);
            else if (a is Arc c2 && b is Line l2) candidates = LineCircle(l2.Origin, l2.Direction, c2);
            else if (a is Arc ca && b is Arc cb) candidates = CircleCircle(ca, cb);
            else candidates = PolylineCrossings(a, b);
            return candidates.Where(p => a.Contains(p) && b.Contains(p)).ToList();
        }

        private static IEnumerable<XYZ> LineLine(Line a, Line b)
        {
            XYZ n = a.Direction.CrossProduct(b.Direction);
            double nn = n.DotProduct(n);
            if (nn < 1e-18) yield break;
            XYZ w = b.Origin - a.Origin;
            if (Math.Abs(w.DotProduct(n)) / Math.Sqrt(nn) > Tol) yield break;
            double t = w.CrossProduct(b.Direction).DotProduct(n) / nn;
            yield return a.Origin + a.Direction * t;
        }

        /// <summary>The unbounded line against the full circle of the arc.</summary>
        private static IEnumerable<XYZ> LineCircle(XYZ origin, XYZ direction, Arc arc)
        {
            double dn = direction.DotProduct(arc.Normal);
            XYZ w = origin - arc.Center;
            if (Math.Abs(dn) > 1e-12)
            {
                XYZ p = origin + direction * ((arc.Center - origin).DotProduct(arc.Normal) / dn);
                if (Math.Abs(p.DistanceTo(arc.Center) - arc.Radius) < Tol) yield return p;
                yield break;
            }
            if (Math.Abs(w.DotProduct(arc.Normal)) > Tol) yield break;
            double b = w.DotProduct(direction), c = w.DotProduct(w) - arc.Radius * arc.Radius;
            double disc = b * b - c;
            if (disc < -2 * Tol * arc.Radius) yield break;
            if (disc <= 2 * Tol * arc.Radius) { yield return origin + direction * -b; yield break; }
            double root = Math.Sqrt(disc);
            yield return origin + direction * (-b - root);
            yield return origin + direction * (-b + root);
        }

        private static IEnumerable<XYZ> CircleCircle(Arc a, Arc b)
        {
            XYZ cross = a.Normal.CrossProduct(b.Normal);
            if (cross.GetLength() > 1e-9)
            {
                // Different planes: the points lie on the line where the planes meet.
                XYZ dir = cross.Normalize();
                double da = a.Normal.DotProduct(a.Center), db = b.Normal.DotProduct(b.Center);
                double k = a.Normal.DotProduct(b.Normal), det = 1 - k * k;
                XYZ origin = a.Normal * ((da - k * db) / det) + b.Normal * ((db - k * da) / det);
                foreach (XYZ p in LineCircle(origin, dir, a))
                    if (Math.Abs(p.DistanceTo(b.Center) - b.Radius) < Tol) yield return p;
                yield break;
            }
            if (Math.Abs((b.Center - a.Center).DotProduct(a.Normal)) > Tol) yield break;
            XYZ d = b.Center - a.Center;
            double dist = d.GetLength();
            if (dist < Tol) yield break;
            XYZ u = d / dist;
            double x = (a.Radius * a.Radius - b.Radius * b.Radius + dist * dist) / (2 * dist);
            double h2 = a.Radius * a.Radius - x * x;
            if (h2 < -2 * Tol * a.Radius) yield break;
            XYZ foot = a.Center + u * x;
            if (h2 <= 2 * Tol * a.Radius) { yield return foot; yield break; }
            XYZ v = a.Normal.CrossProduct(u) * Math.Sqrt(h2);
            yield return foot + v;
            yield return foot - v;
        }

        /// <summary>
        /// Curve pairs other than lines and arcs are matched as 64-segment polylines, and segment
        /// gaps under 1e-3 count as a crossing; Revit intersects the curves themselves.
        /// </summary>
        private static IEnumerable<XYZ> PolylineCrossings(Curve a, Curve b)
        {
            IList<XYZ> pa = a.Polyline(), pb = b.Polyline();
            for (int i = 0; i + 1 < pa.Count; i++)
                for (int j = 0; j + 1 < pb.Count; j++)
                {
                    XYZ u = pa[i + 1] - pa[i], v = pb[j + 1] - pb[j], w = pa[i] - pb[j];
                    double uu = u.DotProduct(u), uv = u.DotProduct(v), vv = v.DotProduct(v), uw = u.DotProduct(w), vw = v.DotProduct(w);
                    double den = uu * vv - uv * uv;
                    if (den < 1e-18) continue;
                    double s = (uv * vw - vv * uw) / den, t = (uu * vw - uv * uw) / den;
                    if (s < 0 || s > 1 || t < 0 || t > 1) continue;
                    XYZ p = pa[i] + u * s, q = pb[j] + v * t;
                    if (p.DistanceTo(q) < 1e-3) yield return a.Project((p + q) / 2).XYZPoint;
                }
        }

        /// <summary>
        /// For two lines on one line or two arcs on one circle: the comparison of their shared part, with results at its
        /// ends; Disjoint when they share the carrier but nothing of it. Null when they do not share a carrier.
        /// </summary>
        internal static SetComparisonResult? Coincident(Curve a, Curve b, IntersectionResultArray results)
        {
            double aLo, aHi, bLo, bHi;
            if (a is Line la && b is Line lb)
            {
                if (la.Direction.CrossProduct(lb.Direction).GetLength() > 1e-9) return null;
                XYZ w = lb.Origin - la.Origin;
                if ((w - la.Direction * w.DotProduct(la.Direction)).GetLength() > Tol) return null;
                aLo = a.IsBound ? a.GetEndParameter(0) : double.NegativeInfinity;
                aHi = a.IsBound ? a.GetEndParameter(1) : double.PositiveInfinity;
                if (b.IsBound)
                {
                    double p0 = a.ParameterOf(b.GetEndPoint(0)), p1 = a.ParameterOf(b.GetEndPoint(1));
                    bLo = Math.Min(p0, p1);
                    bHi = Math.Max(p0, p1);
                }
                else { bLo = double.NegativeInfinity; bHi = double.PositiveInfinity; }
                return Compare(a, aLo, aHi, bLo, bHi, Tol, results);
            }
            if (a is Arc ca && b is Arc cb)
            {
                if (ca.Center.DistanceTo(cb.Center) > Tol || Math.Abs(ca.Radius - cb.Radius) > Tol
                    || ca.Normal.CrossProduct(cb.Normal).GetLength() > 1e-9) return null;
                aLo = a.IsBound ? a.GetEndParameter(0) : 0;
                aHi = a.IsBound ? a.GetEndParameter(1) : 2 * Math.PI;
                if (!b.IsBound) { bLo = aLo; bHi = aLo + 2 * Math.PI; }
                else
                {
                    double span = b.GetEndParameter(1) - b.GetEndParameter(0);
                    bool same = ca.Normal.DotProduct(cb.Normal) > 0;
                    bLo = a.ParameterOf(b.GetEndPoint(same ? 0 : 1));
                    if (bLo + span > aLo + 2 * Math.PI + Tol / ca.Radius && bLo - 2 * Math.PI + span > aLo) bLo -= 2 * Math.PI;
                    bHi = bLo + span;
                }
                return Compare(a, aLo, aHi, bLo, bHi, Tol / ca.Radius, results);
            }
            return null;
        }

        private static SetComparisonResult Compare(Curve a, double aLo, double aHi, double bLo, double bHi, double tol, IntersectionResultArray results)
        {
            double lo = Math.Max(aLo, bLo), hi = Math.Min(aHi, bHi);
            if (hi < lo - tol) return SetComparisonResult.Disjoint;
            foreach (double t in hi - lo <= tol ? new[] { lo } : new[] { lo, hi })
                if (!double.IsInfinity(t))
                    results.Append(new IntersectionResult { XYZPoint = a.Evaluate(t, false), Parameter = t, UVPoint = new UV(t, t) });
            if (hi - lo <= tol) return SetComparisonResult.Overlap;
            bool aInB = aLo >= bLo - tol && aHi <= bHi + tol, bInA = bLo >= aLo - tol && bHi <= aHi + tol;
            return aInB && bInA ? SetComparisonResult.Equal : aInB ? SetComparisonResult.Subset : bInA ? SetComparisonResult.Superset : SetComparisonResult.Overlap;
        }
    }
}
