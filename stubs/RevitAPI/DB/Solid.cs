// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Solid, a closed body bounded by faces whose edges are shared;
// volume, area, centroid, containment and curve intersection compute for real from the faces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Solid : GeometryObject
    {
        private List<Face> faces = new List<Face>();
        private List<Edge> edges = new List<Edge>();

        internal Solid(IEnumerable<Face> faces) { SetFaces(faces); }

        /// <summary>Takes the faces and joins their loops' curves into edges shared by neighbouring faces.</summary>
        internal void SetFaces(IEnumerable<Face> newFaces)
        {
            // Edges are inferred from geometry here. A curve joins an open edge only if it runs
            // the opposite way through the same end and mid points, rounded to 5 decimals. A curve
            // with no such partner keeps a null second face. In a closed Revit solid, every edge
            // has two faces.
            faces = newFaces.ToList();
            edges = new List<Edge>();
            var open = new Dictionary<string, Edge>();
            string Key(XYZ p) => $"{Math.Round(p.X, 5)},{Math.Round(p.Y, 5)},{Math.Round(p.Z, 5)}";
            foreach (Face f in faces)
            {
                f.LoopEdges = new List<List<Edge>>();
                foreach (List<Curve> loop in f.Loops)
                {
                    var loopEdges = new List<Edge>();
                    foreach (Curve c in loop)
                    {
                        XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1), m = c.Evaluate(0.5, true);
                        string back = Key(b) + "|" + Key(m) + "|" + Key(a);
                        if (open.TryGetValue(back, out Edge e) && e.Face1 == null)
                        {
                            e.Face1 = f;
                            open.Remove(back);
                        }
                        else
                        {
                            e = new Edge(c, f);
                            edges.Add(e);
                            open[Key(a) + "|" + Key(m) + "|" + Key(b)] = e;
                        }
                        loopEdges.Add(e);
                    }
                    f.LoopEdges.Add(loopEdges);
                }
            }
        }

        internal List<Face> FaceList => faces;

        public FaceArray Faces
        {
            get
            {
                var arr = new FaceArray();
                foreach (Face f in faces) arr.Append(f);
                return arr;
            }
        }

        public EdgeArray Edges
        {
            get
            {
                var arr = new EdgeArray();
                foreach (Edge e in edges) arr.Append(e);
                return arr;
            }
        }

        internal List<XYZ[]> Triangles() => faces.SelectMany(f => f.Triangles()).ToList();

        public double Volume => faces.Sum(f => f.VolumeTerm());
        public double SurfaceArea => faces.Sum(f => f.Area);

        /// <summary>The box around the solid, in model coordinates (identity transform).</summary>
        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Around(Points()) ?? new BoundingBoxXYZ();

        /// <summary>Whether the point lies inside, by the winding number of the faces around it.</summary>
        internal bool Contains(XYZ point)
        {
            double total = 0;
            foreach (XYZ[] t in Triangles())
            {
                XYZ a = t[0] - point, b = t[1] - point, c = t[2] - point;
                double la = a.GetLength(), lb = b.GetLength(), lc = c.GetLength();
                double num = a.DotProduct(b.CrossProduct(c));
                double den = la * lb * lc + a.DotProduct(b) * lc + a.DotProduct(c) * lb + b.DotProduct(c) * la;
                total += 2 * Math.Atan2(num, den);
            }
            return Math.Abs(total) > 2 * Math.PI;
        }

        /// <summary>The pieces of the curve inside (or outside) the solid, in the curve's order.</summary>
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            bool wantInside = options == null || options.ResultType == SolidCurveIntersectionMode.CurveSegmentsInside;
            double s = curve.GetEndParameter(0), e = curve.GetEndParameter(1);
            var ts = new List<double> { s, e };
            foreach (Face f in faces) ts.AddRange(f.CurveCrossings(curve).Where(t => t > s && t < e));
            ts = ts.OrderBy(t => t).ToList();
            var pieces = new List<double[]>();
            for (int i = 0; i + 1 < ts.Count; i++)
            {
                if (ts[i + 1] - ts[i] < 1e-9) continue;
                bool inside = Contains(curve.Evaluate((ts[i] + ts[i + 1]) / 2, false));
                if (inside != wantInside) continue;
                if (pieces.Count > 0 && Math.Abs(pieces[pieces.Count - 1][1] - ts[i]) < 1e-9) pieces[pieces.Count - 1][1] = ts[i + 1];
                else pieces.Add(new[] { ts[i], ts[i + 1] });
            }
            return new SolidCurveIntersection(curve, pieces);
        }

        internal override IEnumerable<XYZ> Points() => faces.SelectMany(f => f.Points());
        internal override GeometryObject TransformedBy(Transform transform) => new Solid(faces.Select(f => f.CopyTransformed(transform)));

        internal override GeometryObject WithReferences(ElementId owner)
        {
            foreach (Face f in faces) f.WithReferences(owner);
            return this;
        }
    }
}
