// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurveLoop, a chain of curves end to end (closed or open);
// plane, orientation, length and offset compute for real for lines and arcs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (Curve c in curves) loop.Append(c);
            return loop;
        }

        public static CurveLoop CreateViaTransform(CurveLoop loop, Transform transform) =>
            Create(loop.Select(c => c.CreateTransformed(transform)).ToList());

        public void Append(Curve curve)
        {
            if (curves.Count > 0 && !curves[curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0), 1e-4))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve does not start where the loop ends.");
            curves.Add(curve);
        }

        public bool IsOpen() =>
            curves.Count == 0 || !curves[curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curves[0].GetEndPoint(0), 1e-4);

        /// <summary>Points around the loop, each curve's start and its tessellation, without repeating joints.</summary>
        internal List<XYZ> Points() => curves.SelectMany(c => c.Polyline().Take(c.Polyline().Count - 1)).ToList();

        /// <summary>Newell's vector: normal times twice the enclosed area (for a closed loop).</summary>
        internal XYZ AreaVector()
        {
            List<XYZ> pts = Points();
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                XYZ a = pts[i], b = pts[(i + 1) % pts.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new XYZ(x, y, z);
        }

        public bool HasPlane() => FindPlane() != null;

        public Plane GetPlane() => FindPlane() ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve loop is not planar.");

        private Plane FindPlane()
        {
            List<XYZ> pts = Points();
            if (curves.Count == 0) return null;
            pts.Add(curves[curves.Count - 1].GetEndPoint(1));
            XYZ normal = AreaVector();
            if (normal.IsZeroLength())
            {
                // An open or degenerate chain: any two independent directions in it make the plane.
                XYZ d = pts.Skip(1).Select(p => p - pts[0]).FirstOrDefault(v => !v.IsZeroLength());
                normal = d == null ? null : pts.Select(p => d.CrossProduct(p - pts[0])).FirstOrDefault(v => v.GetLength() > 1e-9 * d.GetLength());
                foreach (Curve c in curves)
                    if (normal == null && c is Arc arc) normal = arc.Normal;
                if (normal == null) return null;
            }
            var plane = new Plane(normal.Normalize(), pts[0]);
            return pts.All(p => Math.Abs(plane.SignedDistanceTo(p)) < 1e-6)
                && curves.OfType<Arc>().All(a => a.Normal.CrossProduct(plane.Normal).GetLength() < 1e-9) ? plane : null;
        }

        public bool IsCounterclockwise(XYZ normal) => AreaVector().DotProduct(normal) > 0;

        /// <summary>Each curve moved by the offset along (tangent × normal), then neighbours trimmed or extended to meet.</summary>
        public static CurveLoop CreateViaOffset(CurveLoop original, double offsetDist, XYZ normal) =>
            CreateViaOffset(original, original.Select(_ => offsetDist).ToList(), normal);

        public static CurveLoop CreateViaOffset(CurveLoop original, IList<double> offsetDists, XYZ normal)
        {
            XYZ n = normal.Normalize();
            List<Curve> src = original.curves;
            int count = src.Count;
            var carriers = new List<Curve>();
            for (int i = 0; i < count; i++)
            {
                Curve c = src[i];
                double d = offsetDists[i];
                if (c is Line line)
                    carriers.Add(Line.CreateUnbound(line.Origin + line.Direction.CrossProduct(n).Normalize() * d, line.Direction));
                else if (c is Arc arc)
                {
                    double r = arc.Radius + (arc.Normal.DotProduct(n) > 0 ? d : -d);
                    if (r <= 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The offset removes an arc of the loop.");
                    Curve circle = Arc.Create(arc.Center, r, 0, 2 * Math.PI, arc.XDirection, arc.YDirection);
                    circle.MakeUnbound();
                    carriers.Add(circle);
                }
                else throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only lines and arcs can be offset.");
            }
            bool closed = !original.IsOpen();
            var starts = new XYZ[count];
            var ends = new XYZ[count];
            for (int i = 0; i < count; i++)
            {
                starts[i] = carriers[i].Project(src[i].GetEndPoint(0)).XYZPoint;
                ends[i] = carriers[i].Project(src[i].GetEndPoint(1)).XYZPoint;
            }
            for (int i = 0; i < count; i++)
            {
                int j = (i + 1) % count;
                if (j == 0 && !closed) break;
                XYZ vertex = src[i].GetEndPoint(1);
                XYZ meet = CurveIntersection.Points(carriers[i], carriers[j]).OrderBy(p => p.DistanceTo(vertex)).FirstOrDefault()
                    ?? (ends[i] + starts[j]) / 2;
                ends[i] = meet;
                starts[j] = meet;
            }
            var result = new CurveLoop();
            for (int i = 0; i < count; i++)
            {
                if (carriers[i] is Line) result.curves.Add(Line.CreateBound(starts[i], ends[i]));
                else
                {
                    var arc = (Arc)src[i];
                    var circle = (Arc)carriers[i];
                    double a0 = circle.ParameterOf(starts[i]), a1 = circle.ParameterOf(ends[i]);
                    if (a1 <= a0 + 1e-12) a1 += 2 * Math.PI;
                    result.curves.Add(Arc.Create(circle.Center, circle.Radius, a0, a1, arc.XDirection, arc.YDirection));
                }
            }
            return result;
        }

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
