// Stand-in for Autodesk RevitAPI: the stand-in's own triangulation of a planar region (an outer loop with holes),
// by joining each hole to the outer loop and clipping ears; used for face meshes, volumes and booleans.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class PolygonTriangulation
    {
        /// <summary>Triangles (index triples into the returned points) of the region; loops in 2D, outer first.</summary>
        internal static List<int[]> Triangulate(List<List<UV>> loops, out List<UV> points)
        {
            var outer = Oriented(loops[0], true);
            var ring = outer.Select((p, i) => i).ToList();
            points = new List<UV>(outer);
            var holes = loops.Skip(1).Select(h => Oriented(h, false)).Where(h => h.Count >= 3)
                .OrderByDescending(h => h.Max(p => p.U)).ToList();
            foreach (List<UV> hole in holes)
            {
                int offset = points.Count;
                points.AddRange(hole);
                int m = Enumerable.Range(0, hole.Count).OrderByDescending(i => hole[i].U).First();
                List<UV> pts = points;
                // The bridge goes to the nearest ring vertex that sees the hole's rightmost vertex.
                int best = -1;
                double bestDist = double.MaxValue;
                for (int k = 0; k < ring.Count; k++)
                {
                    UV a = pts[offset + m], b = pts[ring[k]];
                    double d = a.DistanceTo(b);
                    if (d >= bestDist) continue;
                    if (CrossesAny(a, b, ring.Select(i => pts[i]).ToList()) || holes.Any(h => CrossesAny(a, b, h))) continue;
                    best = k;
                    bestDist = d;
                }
                if (best < 0) best = Enumerable.Range(0, ring.Count).OrderBy(k => pts[ring[k]].DistanceTo(pts[offset + m])).First();
                var insert = new List<int>();
                for (int j = 0; j <= hole.Count; j++) insert.Add(offset + (m + j) % hole.Count);
                insert.Add(ring[best]);
                ring.InsertRange(best + 1, insert);
            }
            return Clip(ring, points);
        }

        private static List<UV> Oriented(List<UV> loop, bool ccw)
        {
            var l = new List<UV>(loop);
            if (l.Count > 1 && l[0].IsAlmostEqualTo(l[l.Count - 1], 1e-12)) l.RemoveAt(l.Count - 1);
            if ((Area(l) > 0) != ccw) l.Reverse();
            return l;
        }

        internal static double Area(IList<UV> loop)
        {
            double a = 0;
            for (int i = 0; i < loop.Count; i++) a += loop[i].CrossProduct(loop[(i + 1) % loop.Count]);
            return a / 2;
        }

        private static bool CrossesAny(UV a, UV b, IList<UV> loop)
        {
            for (int i = 0; i < loop.Count; i++)
            {
                UV c = loop[i], d = loop[(i + 1) % loop.Count];
                if (c.IsAlmostEqualTo(a, 1e-12) || c.IsAlmostEqualTo(b, 1e-12) || d.IsAlmostEqualTo(a, 1e-12) || d.IsAlmostEqualTo(b, 1e-12)) continue;
                double d1 = (b - a).CrossProduct(c - a), d2 = (b - a).CrossProduct(d - a);
                double d3 = (d - c).CrossProduct(a - c), d4 = (d - c).CrossProduct(b - c);
                if (d1 * d2 < 0 && d3 * d4 < 0) return true;
            }
            return false;
        }

        private static List<int[]> Clip(List<int> ring, List<UV> pts)
        {
            var result = new List<int[]>();
            var r = new List<int>(ring);
            int guard = 0;
            while (r.Count > 3 && guard++ < 100000)
            {
                bool clipped = false;
                for (int i = 0; i < r.Count; i++)
                {
                    int ip = r[(i + r.Count - 1) % r.Count], ic = r[i], inx = r[(i + 1) % r.Count];
                    UV a = pts[ip], b = pts[ic], c = pts[inx];
                    double cross = (b - a).CrossProduct(c - b);
                    if (cross <= 1e-14) continue;
                    bool inside = false;
                    foreach (int k in r)
                    {
                        if (k == ip || k == ic || k == inx) continue;
                        UV p = pts[k];
                        if (p.IsAlmostEqualTo(a, 1e-12) || p.IsAlmostEqualTo(b, 1e-12) || p.IsAlmostEqualTo(c, 1e-12)) continue;
                        if ((b - a).CrossProduct(p - a) >= 0 && (c - b).CrossProduct(p - b) >= 0 && (a - c).CrossProduct(p - c) >= 0) { inside = true; break; }
                    }
                    if (inside) continue;
                    result.Add(new[] { ip, ic, inx });
                    r.RemoveAt(i);
                    clipped = true;
                    break;
                }
                if (!clipped)
                {
                    // Degenerate remainder (collinear points): drop a flat vertex, or fan what is left.
                    int flat = Enumerable.Range(0, r.Count).FirstOrDefault(i =>
                        Math.Abs((pts[r[i]] - pts[r[(i + r.Count - 1) % r.Count]]).CrossProduct(pts[r[(i + 1) % r.Count]] - pts[r[i]])) <= 1e-14);
                    if (Math.Abs((pts[r[flat]] - pts[r[(flat + r.Count - 1) % r.Count]]).CrossProduct(pts[r[(flat + 1) % r.Count]] - pts[r[flat]])) <= 1e-14)
                    {
                        r.RemoveAt(flat);
                        continue;
                    }
                    for (int i = 1; i + 1 < r.Count; i++) result.Add(new[] { r[0], r[i], r[i + 1] });
                    return result;
                }
            }
            if (r.Count == 3 && Math.Abs((pts[r[1]] - pts[r[0]]).CrossProduct(pts[r[2]] - pts[r[1]])) > 1e-14)
                result.Add(new[] { r[0], r[1], r[2] });
            return result;
        }
    }
}
