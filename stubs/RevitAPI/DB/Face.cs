// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Face, a bounded surface of a solid: its edge loops (outer loop
// first, counterclockwise about the outward normal), area, projection, containment, meshing and intersections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Face : GeometryObject
    {
        /// <summary>The boundary curves, each loop running along the face (outer loop first).</summary>
        internal List<List<Curve>> Loops { get; } = new List<List<Curve>>();
        /// <summary>The edges of each loop, set when the face joins a solid (or made on first use).</summary>
        internal List<List<Edge>> LoopEdges { get; set; }

        public Reference Reference { get; internal set; }
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;

        public abstract double Area { get; }
        public abstract XYZ Evaluate(UV @params);
        public abstract XYZ ComputeNormal(UV point);
        /// <summary>The surface coordinates of the point on the surface nearest to the given one.</summary>
        internal abstract UV ParameterOf(XYZ point);
        /// <summary>Triangles covering the face, counterclockwise about its outward normal.</summary>
        internal abstract List<XYZ[]> Triangles();
        internal abstract Face CopyTransformed(Transform transform);

        /// <summary>This face's share of the enclosed volume: a third of the integral of p·n over the face.</summary>
        internal virtual double VolumeTerm() => Triangles().Sum(t => t[0].DotProduct(t[1].CrossProduct(t[2]))) / 6;

        public EdgeArrayArray EdgeLoops
        {
            get
            {
                if (LoopEdges == null) LoopEdges = Loops.Select(l => l.Select(c => new Edge(c, this)).ToList()).ToList();
                var result = new EdgeArrayArray();
                foreach (List<Edge> loop in LoopEdges)
                {
                    var arr = new EdgeArray();
                    foreach (Edge e in loop) arr.Append(e);
                    result.Append(arr);
                }
                return result;
            }
        }

        public IList<CurveLoop> GetEdgesAsCurveLoops() => Loops.Select(l => CurveLoop.Create(l.Select(c => c.Clone()).ToList())).ToList();

        internal List<List<UV>> UVLoops() =>
            Loops.Select(l => l.SelectMany(c => c.Polyline().Take(c.Polyline().Count - 1)).Select(ParameterOf).ToList()).ToList();

        /// <summary>Whether the point (in surface coordinates) lies in the face or on its boundary.</summary>
        public bool IsInside(UV point)
        {
            bool inside = false;
            foreach (List<UV> loop in UVLoops())
                for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
                {
                    UV a = loop[i], b = loop[j];
                    UV ab = b - a;
                    double len2 = ab.DotProduct(ab);
                    double t = len2 > 0 ? Math.Max(0, Math.Min(1, (point - a).DotProduct(ab) / len2)) : 0;
                    if ((a + ab * t).DistanceTo(point) < 1e-9) return true;
                    if ((a.V > point.V) != (b.V > point.V) && point.U < (b.U - a.U) * (point.V - a.V) / (b.V - a.V) + a.U)
                        inside = !inside;
                }
            return inside;
        }

        /// <summary>The nearest point of the face's surface, or null when it falls outside the face.</summary>
        public IntersectionResult Project(XYZ point)
        {
            UV uv = ParameterOf(point);
            if (!IsInside(uv)) return null;
            XYZ p = Evaluate(uv);
            return new IntersectionResult { XYZPoint = p, UVPoint = uv, Distance = p.DistanceTo(point) };
        }

        public BoundingBoxUV GetBoundingBox()
        {
            List<UV> pts = UVLoops().SelectMany(l => l).ToList();
            return new BoundingBoxUV(pts.Min(p => p.U), pts.Min(p => p.V), pts.Max(p => p.U), pts.Max(p => p.V));
        }

        public Mesh Triangulate() => Triangulate(0.5);
        public Mesh Triangulate(double levelOfDetail) => new Mesh(Triangles());

        /// <summary>Raw parameters of the curve where it passes through the face.</summary>
        internal virtual List<double> CurveCrossings(Curve curve)
        {
            var result = new List<double>();
            IList<XYZ> pts = curve.Polyline();
            foreach (XYZ[] tri in Triangles())
                for (int i = 0; i + 1 < pts.Count; i++)
                {
                    XYZ hit = SegmentTriangle(pts[i], pts[i + 1], tri);
                    if (hit != null) result.Add(curve.Project(hit).Parameter);
                }
            return result;
        }

        internal static XYZ SegmentTriangle(XYZ p, XYZ q, XYZ[] tri)
        {
            XYZ n = (tri[1] - tri[0]).CrossProduct(tri[2] - tri[0]);
            double dp = (p - tri[0]).DotProduct(n), dq = (q - tri[0]).DotProduct(n);
            if ((dp > 0 && dq > 0) || (dp < 0 && dq < 0) || Math.Abs(dp - dq) < 1e-18) return null;
            XYZ x = p + (q - p) * (dp / (dp - dq));
            for (int k = 0; k < 3; k++)
                if ((tri[(k + 1) % 3] - tri[k]).CrossProduct(x - tri[k]).DotProduct(n) < -1e-12 * n.GetLength()) return null;
            return x;
        }

        /// <summary>Disjoint, or Overlap with a result at each point where the curve passes through the face.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            foreach (double t in CurveCrossings(curve).OrderBy(t => t))
            {
                XYZ p = curve.Evaluate(t, false);
                if (results.Items.Any(r => r.XYZPoint.DistanceTo(p) < Curve.Tolerance)) continue;
                results.Append(new IntersectionResult { XYZPoint = p, Parameter = t, UVPoint = ParameterOf(p) });
            }
            return results.IsEmpty ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
        }

        /// <summary>For two planar faces: the piece of the line where their planes meet that lies in both faces.</summary>
        public FaceIntersectionFaceResult Intersect(Face face, out Curve result)
        {
            result = null;
            if (!(this is PlanarFace a) || !(face is PlanarFace b)) return FaceIntersectionFaceResult.Failure;
            XYZ dir = a.FaceNormal.CrossProduct(b.FaceNormal);
            if (dir.GetLength() < 1e-9) return FaceIntersectionFaceResult.NonIntersecting;
            dir = dir.Normalize();
            double da = a.FaceNormal.DotProduct(a.Origin), db = b.FaceNormal.DotProduct(b.Origin);
            double k = a.FaceNormal.DotProduct(b.FaceNormal), det = 1 - k * k;
            XYZ origin = a.FaceNormal * ((da - k * db) / det) + b.FaceNormal * ((db - k * da) / det);
            List<double[]> inA = a.LineSpans(origin, dir), inB = b.LineSpans(origin, dir);
            foreach (double[] x in inA)
                foreach (double[] y in inB)
                {
                    double lo = Math.Max(x[0], y[0]), hi = Math.Min(x[1], y[1]);
                    if (hi - lo < 1e-6) continue;
                    result = Line.CreateBound(origin + dir * lo, origin + dir * hi);
                    return FaceIntersectionFaceResult.Intersecting;
                }
            return FaceIntersectionFaceResult.NonIntersecting;
        }

        /// <summary>The parameter ranges (along the unit direction from the origin) where a line in the face's surface lies inside the face.</summary>
        internal List<double[]> LineSpans(XYZ origin, XYZ dir)
        {
            var ts = new List<double>();
            foreach (List<UV> loop in UVLoops())
                for (int i = 0; i < loop.Count; i++)
                {
                    XYZ p = Evaluate(loop[i]), q = Evaluate(loop[(i + 1) % loop.Count]);
                    XYZ e = q - p, w = p - origin;
                    XYZ n = dir.CrossProduct(e);
                    double nn = n.DotProduct(n);
                    if (nn < 1e-18) continue;
                    double s = w.CrossProduct(e).DotProduct(n) / nn, u = w.CrossProduct(dir).DotProduct(n) / nn;
                    if (u >= -1e-9 && u <= 1 + 1e-9) ts.Add(s);
                }
            ts.Sort();
            var spans = new List<double[]>();
            for (int i = 0; i + 1 < ts.Count; i++)
                if (ts[i + 1] - ts[i] > 1e-9 && IsInside(ParameterOf(origin + dir * ((ts[i] + ts[i + 1]) / 2))))
                    spans.Add(new[] { ts[i], ts[i + 1] });
            return spans;
        }

        internal override IEnumerable<XYZ> Points() => Loops.SelectMany(l => l.SelectMany(c => c.Polyline()));

        internal override GeometryObject TransformedBy(Transform transform) => CopyTransformed(transform);

        internal override GeometryObject WithReferences(ElementId owner)
        {
            if (Reference == null) Reference = new Reference(owner, this);
            foreach (EdgeArray loop in EdgeLoops)
                foreach (Edge e in loop)
                    if (e.Reference == null) e.Reference = new Reference(owner, e);
            return this;
        }

        /// <summary>Twice the signed area enclosed by the loop, in the coordinates the map gives (exact for lines and arcs).</summary>
        internal static double LoopArea2(IEnumerable<Curve> loop, Func<XYZ, UV> map)
        {
            double sum = 0;
            foreach (Curve c in loop)
            {
                if (c is Arc arc)
                {
                    UV center = map(arc.Center), o = map(XYZ.Zero);
                    UV ex = map(arc.XDirection) - o, ey = map(arc.YDirection) - o;
                    double t0 = arc.GetEndParameter(0), t1 = arc.GetEndParameter(1);
                    UV p0 = map(arc.GetEndPoint(0)) - center, p1 = map(arc.GetEndPoint(1)) - center;
                    sum += center.CrossProduct(p1 - p0) + arc.Radius * arc.Radius * ex.CrossProduct(ey) * (t1 - t0);
                }
                else
                {
                    IList<XYZ> pts = c.Polyline();
                    for (int i = 0; i + 1 < pts.Count; i++) sum += map(pts[i]).CrossProduct(map(pts[i + 1]));
                }
            }
            return sum;
        }
    }
}
