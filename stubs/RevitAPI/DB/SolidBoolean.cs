// Stand-in for Autodesk RevitAPI: the stand-in's own boolean operations on solids, by binary space partitioning of
// their triangles; the resulting pieces are merged back into planar faces (curved faces come out faceted).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class SolidBoolean
    {
        private const double Eps = 1e-7;

        private class Poly
        {
            public List<XYZ> V;
            public XYZ N;
            public double W;
            public Poly(List<XYZ> v, XYZ n, double w) { V = v; N = n; W = w; }
            public static Poly Of(XYZ[] t)
            {
                XYZ n = (t[1] - t[0]).CrossProduct(t[2] - t[0]);
                if (n.GetLength() < 1e-14) return null;
                n = n.Normalize();
                return new Poly(t.ToList(), n, n.DotProduct(t[0]));
            }
            public Poly Flipped() { var v = new List<XYZ>(V); v.Reverse(); return new Poly(v, -N, -W); }
        }

        private class Node
        {
            private XYZ n;
            private double w;
            private Node front, back;
            private List<Poly> polys = new List<Poly>();

            public Node(List<Poly> list) { if (list.Count > 0) Build(list); }

            public void Invert()
            {
                for (int i = 0; i < polys.Count; i++) polys[i] = polys[i].Flipped();
                if (n != null) { n = -n; w = -w; }
                front?.Invert();
                back?.Invert();
                Node t = front; front = back; back = t;
            }

            public List<Poly> Clip(List<Poly> list)
            {
                if (n == null) return new List<Poly>(list);
                var f = new List<Poly>();
                var b = new List<Poly>();
                foreach (Poly p in list) Split(p, f, b, f, b);
                f = front != null ? front.Clip(f) : f;
                b = back != null ? back.Clip(b) : new List<Poly>();
                f.AddRange(b);
                return f;
            }

            public void ClipTo(Node bsp)
            {
                polys = bsp.Clip(polys);
                front?.ClipTo(bsp);
                back?.ClipTo(bsp);
            }

            public List<Poly> All()
            {
                var result = new List<Poly>(polys);
                if (front != null) result.AddRange(front.All());
                if (back != null) result.AddRange(back.All());
                return result;
            }

            public void Build(List<Poly> list)
            {
                if (list.Count == 0) return;
                if (n == null) { n = list[0].N; w = list[0].W; }
                var f = new List<Poly>();
                var b = new List<Poly>();
                foreach (Poly p in list) Split(p, polys, polys, f, b);
                if (f.Count > 0) { if (front == null) front = new Node(new List<Poly>()); front.Build(f); }
                if (b.Count > 0) { if (back == null) back = new Node(new List<Poly>()); back.Build(b); }
            }

            private void Split(Poly p, List<Poly> coFront, List<Poly> coBack, List<Poly> f, List<Poly> b)
            {
                int type = 0;
                var types = new int[p.V.Count];
                for (int i = 0; i < p.V.Count; i++)
                {
                    double t = n.DotProduct(p.V[i]) - w;
                    types[i] = t < -Eps ? 2 : t > Eps ? 1 : 0;
                    type |= types[i];
                }
                switch (type)
                {
                    case 0: (n.DotProduct(p.N) > 0 ? coFront : coBack).Add(p); break;
                    case 1: f.Add(p); break;
                    case 2: b.Add(p); break;
                    default:
                        var fv = new List<XYZ>();
                        var bv = new List<XYZ>();
                        for (int i = 0; i < p.V.Count; i++)
                        {
                            int j = (i + 1) % p.V.Count;
                            int ti = types[i], tj = types[j];
                            XYZ vi = p.V[i], vj = p.V[j];
                            if (ti != 2) fv.Add(vi);
                            if (ti != 1) bv.Add(vi);
                            if ((ti | tj) == 3)
                            {
                                double t = (w - n.DotProduct(vi)) / n.DotProduct(vj - vi);
                                XYZ v = vi + (vj - vi) * t;
                                fv.Add(v);
                                bv.Add(v);
                            }
                        }
                        if (fv.Count >= 3) f.Add(new Poly(fv, p.N, p.W));
                        if (bv.Count >= 3) b.Add(new Poly(bv, p.N, p.W));
                        break;
                }
            }
        }

        private static List<Poly> Polys(Solid s) => s.Triangles().Select(Poly.Of).Where(p => p != null).ToList();

        /// <summary>
        /// Revit's boolean operation throws an InvalidOperationException when it cannot combine the
        /// two solids. This stub has no such failure check and returns whatever faces the merge
        /// yields.
        /// </summary>
        internal static Solid Execute(Solid s1, Solid s2, BooleanOperationsType type)
        {
            var a = new Node(Polys(s1));
            var b = new Node(Polys(s2));
            switch (type)
            {
                case BooleanOperationsType.Union:
                    a.ClipTo(b); b.ClipTo(a); b.Invert(); b.ClipTo(a); b.Invert(); a.Build(b.All());
                    break;
                case BooleanOperationsType.Difference:
                    a.Invert(); a.ClipTo(b); b.ClipTo(a); b.Invert(); b.ClipTo(a); b.Invert(); a.Build(b.All()); a.Invert();
                    break;
                default:
                    a.Invert(); b.ClipTo(a); b.Invert(); a.ClipTo(b); b.ClipTo(a); a.Build(b.All()); a.Invert();
                    break;
            }
            return new Solid(Merge(a.All()));
        }

        /// <summary>Joins the coplanar pieces into planar faces: shared edges cancel, the rest chain into loops.</summary>
        private static List<Face> Merge(List<Poly> pieces)
        {
            var faces = new List<Face>();
            var verts = new List<XYZ>();
            int Weld(XYZ p)
            {
                for (int i = 0; i < verts.Count; i++) if (verts[i].IsAlmostEqualTo(p, 1e-6)) return i;
                verts.Add(p);
                return verts.Count - 1;
            }
            var groups = new List<List<Poly>>();
            foreach (Poly p in pieces)
            {
                List<Poly> g = groups.FirstOrDefault(x => x[0].N.IsAlmostEqualTo(p.N, 1e-6) && Math.Abs(x[0].W - p.W) < 1e-6);
                if (g == null) groups.Add(g = new List<Poly>());
                g.Add(p);
            }
            foreach (List<Poly> g in groups)
            {
                XYZ normal = g[0].N;
                var edges = new List<int[]>();
                var loopsIdx = g.Select(p => p.V.Select(Weld).ToList()).ToList();
                var used = new HashSet<int>(loopsIdx.SelectMany(l => l));
                foreach (List<int> l in loopsIdx)
                    for (int i = 0; i < l.Count; i++)
                    {
                        int a = l[i], b = l[(i + 1) % l.Count];
                        if (a == b) continue;
                        // Split at vertices of the group lying inside the edge (T-junctions).
                        XYZ pa = verts[a], pb = verts[b], d = pb - pa;
                        double len2 = d.DotProduct(d);
                        var inner = used.Where(k => k != a && k != b)
                            .Select(k => new { k, t = (verts[k] - pa).DotProduct(d) / len2 })
                            .Where(x => x.t > 1e-9 && x.t < 1 - 1e-9 && (pa + d * x.t).DistanceTo(verts[x.k]) < 1e-6)
                            .OrderBy(x => x.t).Select(x => x.k).ToList();
                        int prev = a;
                        foreach (int k in inner.Concat(new[] { b })) { edges.Add(new[] { prev, k }); prev = k; }
                    }
                // Edges met in both directions lie inside the merged face.
                var remaining = new List<int[]>();
                foreach (int[] e in edges)
                {
                    int back = remaining.FindIndex(r => r[0] == e[1] && r[1] == e[0]);
                    if (back >= 0) remaining.RemoveAt(back);
                    else remaining.Add(e);
                }
                var loops = new List<List<XYZ>>();
                while (remaining.Count > 0)
                {
                    var loop = new List<int> { remaining[0][0] };
                    int cur = remaining[0][1];
                    remaining.RemoveAt(0);
                    while (cur != loop[0])
                    {
                        loop.Add(cur);
                        int next = remaining.FindIndex(r => r[0] == cur);
                        if (next < 0) break;
                        cur = remaining[next][1];
                        remaining.RemoveAt(next);
                    }
                    List<XYZ> pts = Simplify(loop.Select(i => verts[i]).ToList());
                    if (pts.Count >= 3) loops.Add(pts);
                }
                var plane = new Plane(normal, loops.Count > 0 ? loops[0][0] : XYZ.Zero);
                List<UV> Flat(List<XYZ> l) => l.Select(p => { plane.Project(p, out UV uv, out _); return uv; }).ToList();
                var outers = loops.Where(l => PolygonTriangulation.Area(Flat(l)) > 0).OrderBy(l => PolygonTriangulation.Area(Flat(l))).ToList();
                var holes = loops.Where(l => PolygonTriangulation.Area(Flat(l)) <= 0).ToList();
                var assigned = outers.ToDictionary(o => o, o => new List<List<XYZ>>());
                foreach (List<XYZ> h in holes)
                {
                    List<XYZ> owner = outers.FirstOrDefault(o => Inside(Flat(o), Flat(h)[0]));
                    if (owner != null) assigned[owner].Add(h);
                }
                foreach (List<XYZ> o in outers)
                {
                    var faceLoops = new[] { o }.Concat(assigned[o]).Select(l =>
                        l.Select((p, i) => (Curve)Line.CreateBound(p, l[(i + 1) % l.Count])).ToList()).ToList();
                    faces.Add(new PlanarFace(o[0], normal, faceLoops));
                }
            }
            return faces;
        }

        private static List<XYZ> Simplify(List<XYZ> pts)
        {
            bool changed = true;
            while (changed && pts.Count >= 3)
            {
                changed = false;
                for (int i = 0; i < pts.Count; i++)
                {
                    XYZ a = pts[(i + pts.Count - 1) % pts.Count], b = pts[i], c = pts[(i + 1) % pts.Count];
                    if ((b - a).CrossProduct(c - b).GetLength() < 1e-9 * Math.Max(1, (c - a).GetLength()) && (b - a).DotProduct(c - b) >= 0
                        || b.IsAlmostEqualTo(a, 1e-6))
                    {
                        pts.RemoveAt(i);
                        changed = true;
                        break;
                    }
                }
            }
            return pts;
        }

        private static bool Inside(List<UV> loop, UV p)
        {
            bool inside = false;
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
                if ((loop[i].V > p.V) != (loop[j].V > p.V) && p.U < (loop[j].U - loop[i].U) * (p.V - loop[i].V) / (loop[j].V - loop[i].V) + loop[i].U)
                    inside = !inside;
            return inside;
        }
    }
}
