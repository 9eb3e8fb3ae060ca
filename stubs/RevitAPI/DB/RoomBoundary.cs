// Stand-in for Autodesk RevitAPI: the stand-in's own search for a room's boundary. The room-bounding walls that stand
// at the room's level (their faces and ends, or their location lines for a Center boundary) and the room separation
// lines are cut where they cross; the region around the room's point is traced keeping it on the left, so the outer
// loop runs counterclockwise and the outlines of islands inside it clockwise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class RoomBoundary
    {
        private class Piece
        {
            public int Source;
            public double T0, T1;
            public Curve Curve;
        }

        private class HalfEdge
        {
            public int From, To;
            public Piece Piece;
            public bool Reversed;
            public HalfEdge Twin;
            public double Angle;
            public Curve Curve => Reversed ? Piece.Curve.CreateReversed() : Piece.Curve;
        }

        internal static IList<IList<BoundarySegment>> Find(SpatialElement room, XYZ point, SpatialElementBoundaryOptions options)
        {
            var result = new List<IList<BoundarySegment>>();
            Document doc = room.Document;
            if (doc == null) return result;
            double z = room.Level?.Elevation ?? point.Z;
            var sources = Sources(doc, z, options.SpatialElementBoundaryLocation == SpatialElementBoundaryLocation.Center);
            if (sources.Count == 0) return result;

            Arrangement(sources, out List<List<HalfEdge>> cycles, out List<double> areas, out List<List<XYZ>> polys);
            int Smallest(XYZ p) => Enumerable.Range(0, cycles.Count).Where(i => areas[i] > 1e-9 && Inside(polys[i], p))
                .OrderBy(i => areas[i]).DefaultIfEmpty(-1).First();
            int outer = Smallest(point);
            if (outer < 0) return result;
            var loops = new List<List<HalfEdge>> { cycles[outer] };
            for (int i = 0; i < cycles.Count; i++)
            {
                if (areas[i] >= -1e-9) continue;
                // The side of an island's outline that faces away from the island.
                HalfEdge h = cycles[i][0];
                Transform d = h.Curve.ComputeDerivatives(0.5, true);
                XYZ probe = d.Origin + XYZ.BasisZ.CrossProduct(d.BasisX.Normalize()) * 1e-4;
                if (Smallest(probe) == outer) loops.Add(cycles[i]);
            }
            foreach (List<HalfEdge> loop in loops) result.Add(Segments(loop, sources));
            return result;
        }

        /// <summary>Cuts the curves where they cross and traces every face of the plan they make, keeping it on the left.</summary>
        private static void Arrangement(List<(Curve Curve, ElementId Id)> sources, out List<List<HalfEdge>> cycles, out List<double> areas, out List<List<XYZ>> polys)
        {
            // Cut every curve where another crosses it.
            var cuts = sources.Select(s => new List<double> { s.Curve.GetEndParameter(0), s.Curve.GetEndParameter(1) }).ToList();
            for (int i = 0; i < sources.Count; i++)
                for (int j = i + 1; j < sources.Count; j++)
                {
                    sources[i].Curve.Intersect(sources[j].Curve, out IntersectionResultArray hits);
                    foreach (IntersectionResult hit in hits.Items)
                    {
                        cuts[i].Add(sources[i].Curve.Project(hit.XYZPoint).Parameter);
                        cuts[j].Add(sources[j].Curve.Project(hit.XYZPoint).Parameter);
                    }
                }
            var pieces = new List<Piece>();
            for (int i = 0; i < sources.Count; i++)
            {
                List<double> ts = cuts[i].Distinct().OrderBy(t => t).ToList();
                for (int k = 0; k + 1 < ts.Count; k++)
                {
                    Curve c = sources[i].Curve.Clone();
                    if (ts[k + 1] - ts[k] < 1e-9) continue;
                    c.MakeBound(ts[k], ts[k + 1]);
                    if (c.Length < 1e-5) continue;
                    if (pieces.Any(p => Same(p.Curve, c))) continue;
                    pieces.Add(new Piece { Source = i, T0 = ts[k], T1 = ts[k + 1], Curve = c });
                }
            }

            // Half-edges around welded vertices, sorted counterclockwise at each vertex.
            var verts = new List<XYZ>();
            int Weld(XYZ p)
            {
                int i = verts.FindIndex(v => v.IsAlmostEqualTo(p, 1e-5));
                if (i >= 0) return i;
                verts.Add(p);
                return verts.Count - 1;
            }
            var outgoing = new Dictionary<int, List<HalfEdge>>();
            var all = new List<HalfEdge>();
            foreach (Piece p in pieces)
            {
                int a = Weld(p.Curve.GetEndPoint(0)), b = Weld(p.Curve.GetEndPoint(1));
                if (a == b) continue;
                var h1 = new HalfEdge { From = a, To = b, Piece = p };
                var h2 = new HalfEdge { From = b, To = a, Piece = p, Reversed = true, Twin = h1 };
                h1.Twin = h2;
                foreach (HalfEdge h in new[] { h1, h2 })
                {
                    XYZ d = h.Curve.ComputeDerivatives(0, true).BasisX;
                    h.Angle = Math.Atan2(d.Y, d.X);
                    if (!outgoing.TryGetValue(h.From, out List<HalfEdge> list)) outgoing[h.From] = list = new List<HalfEdge>();
                    list.Add(h);
                    all.Add(h);
                }
            }
            foreach (List<HalfEdge> list in outgoing.Values) list.Sort((x, y) => x.Angle.CompareTo(y.Angle));

            // Trace every face, keeping it on the left.
            cycles = new List<List<HalfEdge>>();
            var seen = new HashSet<HalfEdge>();
            foreach (HalfEdge start in all)
            {
                if (seen.Contains(start)) continue;
                var cycle = new List<HalfEdge>();
                HalfEdge h = start;
                while (h != null && seen.Add(h))
                {
                    cycle.Add(h);
                    List<HalfEdge> list = outgoing[h.To];
                    int k = list.IndexOf(h.Twin);
                    h = list[(k - 1 + list.Count) % list.Count];
                }
                if (h == start) cycles.Add(RemoveSpikes(cycle));
            }
            cycles = cycles.Where(c => c.Count > 0).ToList();
            areas = cycles.Select(c => Area2(c.Select(h => h.Curve))).ToList();
            polys = cycles.Select(c => c.SelectMany(h => h.Curve.Polyline().Skip(1)).ToList()).ToList();

        }

        /// <summary>The regions the room-bounding walls of the elevation enclose, traced along the walls' location lines.</summary>
        internal static List<List<XYZ>> Regions(Document doc, double z)
        {
            var sources = Sources(doc, z, true);
            if (sources.Count == 0) return new List<List<XYZ>>();
            Arrangement(sources, out List<List<HalfEdge>> cycles, out List<double> areas, out List<List<XYZ>> polys);
            return Enumerable.Range(0, cycles.Count).Where(i => areas[i] > 1e-6).Select(i => polys[i]).ToList();
        }

        private static bool Same(Curve a, Curve b)
        {
            XYZ a0 = a.GetEndPoint(0), a1 = a.GetEndPoint(1), b0 = b.GetEndPoint(0), b1 = b.GetEndPoint(1);
            bool ends = (a0.IsAlmostEqualTo(b0, 1e-5) && a1.IsAlmostEqualTo(b1, 1e-5)) || (a0.IsAlmostEqualTo(b1, 1e-5) && a1.IsAlmostEqualTo(b0, 1e-5));
            return ends && a.Evaluate(0.5, true).IsAlmostEqualTo(b.Evaluate(0.5, true), 1e-5);
        }

        private static List<HalfEdge> RemoveSpikes(List<HalfEdge> cycle)
        {
            var c = new List<HalfEdge>(cycle);
            bool changed = true;
            while (changed && c.Count > 1)
            {
                changed = false;
                for (int i = 0; i < c.Count; i++)
                {
                    int j = (i + 1) % c.Count;
                    if (c[j] != c[i].Twin) continue;
                    c.RemoveAt(Math.Max(i, j));
                    c.RemoveAt(Math.Min(i, j));
                    changed = true;
                    break;
                }
            }
            return c.Count > 1 ? c : new List<HalfEdge>();
        }

        private static IList<BoundarySegment> Segments(List<HalfEdge> loop, List<(Curve Curve, ElementId Id)> sources)
        {
            // Consecutive pieces of one source curve, run the same way, become one segment.
            int startAt = 0;
            for (int i = 0; i < loop.Count; i++)
            {
                HalfEdge prev = loop[(i - 1 + loop.Count) % loop.Count];
                if (prev.Piece.Source != loop[i].Piece.Source || prev.Reversed != loop[i].Reversed) { startAt = i; break; }
            }
            var segments = new List<BoundarySegment>();
            var run = new List<HalfEdge>();
            void Flush()
            {
                if (run.Count == 0) return;
                Curve c = sources[run[0].Piece.Source].Curve.Clone();
                c.MakeBound(run.Min(h => h.Piece.T0), run.Max(h => h.Piece.T1));
                if (run[0].Reversed) c = c.CreateReversed();
                segments.Add(new BoundarySegment(c, sources[run[0].Piece.Source].Id));
                run.Clear();
            }
            for (int k = 0; k < loop.Count; k++)
            {
                HalfEdge h = loop[(startAt + k) % loop.Count];
                if (run.Count > 0 && (run[0].Piece.Source != h.Piece.Source || run[0].Reversed != h.Reversed)) Flush();
                run.Add(h);
            }
            Flush();
            return segments;
        }

        /// <summary>The bounding curves at the elevation: each wall's footprint (or location line), and the room separation lines.</summary>
        private static List<(Curve Curve, ElementId Id)> Sources(Document doc, double z, bool center)
        {
            var result = new List<(Curve, ElementId)>();
            foreach (Wall wall in doc.Elements.OfType<Wall>())
            {
                Parameter bounding = wall.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
                if (bounding.HasValue && bounding.AsInteger() == 0) continue;
                if (!(wall.Location is LocationCurve lc) || wall.BaseElevation > z + 1e-3 || wall.TopElevation <= z + 1e-3) continue;
                Curve path = Flat(lc.Curve, z);
                if (path == null) continue;
                if (center || wall.Width <= 0) { result.Add((path, wall.Id)); continue; }
                var line = CurveLoop.Create(new List<Curve> { path });
                Curve right = CurveLoop.CreateViaOffset(line, wall.Width / 2, XYZ.BasisZ).First();
                Curve left = CurveLoop.CreateViaOffset(line, -wall.Width / 2, XYZ.BasisZ).First();
                result.Add((right, wall.Id));
                result.Add((left, wall.Id));
                result.Add((Line.CreateBound(right.GetEndPoint(0), left.GetEndPoint(0)), wall.Id));
                result.Add((Line.CreateBound(right.GetEndPoint(1), left.GetEndPoint(1)), wall.Id));
            }
            ElementId separation = new ElementId(BuiltInCategory.OST_RoomSeparationLines);
            foreach (CurveElement line in doc.Elements.OfType<CurveElement>().Where(e => e.Category?.Id == separation))
            {
                Curve c = Flat(line.GeometryCurve, z);
                if (c != null) result.Add((c, line.Id));
            }
            return result;
        }

        private static Curve Flat(Curve c, double z)
        {
            if (c is Line)
            {
                XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
                a = new XYZ(a.X, a.Y, z);
                b = new XYZ(b.X, b.Y, z);
                return a.DistanceTo(b) < 1e-5 ? null : Line.CreateBound(a, b);
            }
            if (c is Arc arc && arc.Normal.CrossProduct(XYZ.BasisZ).IsZeroLength())
                return c.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, z - arc.Center.Z)));
            return null;
        }

        private static double Area2(IEnumerable<Curve> loop) => Face.LoopArea2(loop, p => new UV(p.X, p.Y));

        internal static double Area(IList<IList<BoundarySegment>> loops) =>
            loops.Sum(l => Area2(l.Select(s => s.GetCurve()))) / 2;

        internal static bool Contains(IList<IList<BoundarySegment>> loops, XYZ point)
        {
            bool inside = false;
            foreach (IList<BoundarySegment> l in loops)
                if (Inside(l.SelectMany(s => s.GetCurve().Polyline().Skip(1)).ToList(), point)) inside = !inside;
            return inside;
        }

        internal static bool Inside(List<XYZ> poly, XYZ p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) && p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                    inside = !inside;
            return inside;
        }
    }
}
