// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PlanarFace, a face in a plane; U and V run along XVector and YVector from Origin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ origin, XYZ normal, IEnumerable<List<Curve>> loops)
        {
            var plane = new Plane(normal, origin);
            Origin = origin;
            FaceNormal = plane.Normal;
            XVector = plane.XVec;
            YVector = plane.YVec;
            Loops.AddRange(loops);
        }

        private PlanarFace(XYZ origin, XYZ normal, XYZ xVector, XYZ yVector)
        {
            Origin = origin;
            FaceNormal = normal;
            XVector = xVector;
            YVector = yVector;
        }

        public XYZ Origin { get; }
        public XYZ FaceNormal { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }

        internal UV Map(XYZ p) => new UV((p - Origin).DotProduct(XVector), (p - Origin).DotProduct(YVector));

        public override double Area => Math.Abs(Loops.Sum(l => LoopArea2(l, Map))) / 2;
        internal override double VolumeTerm() => Origin.DotProduct(FaceNormal) * Loops.Sum(l => LoopArea2(l, Map)) / 6;

        public override XYZ Evaluate(UV @params) => Origin + XVector * @params.U + YVector * @params.V;
        public override XYZ ComputeNormal(UV point) => FaceNormal;
        internal override UV ParameterOf(XYZ point) => Map(point);

        internal override List<XYZ[]> Triangles()
        {
            List<List<UV>> loops = UVLoops();
            if (loops.Count == 0 || loops[0].Count < 3) return new List<XYZ[]>();
            List<int[]> tris = PolygonTriangulation.Triangulate(loops, out List<UV> pts);
            return tris.Select(t => new[] { Evaluate(pts[t[0]]), Evaluate(pts[t[1]]), Evaluate(pts[t[2]]) }).ToList();
        }

        internal override Face CopyTransformed(Transform transform)
        {
            XYZ x = transform.OfVector(XVector).Normalize(), y = transform.OfVector(YVector).Normalize();
            XYZ n = transform.OfVector(FaceNormal).Normalize();
            var face = new PlanarFace(transform.OfPoint(Origin), n, x, y) { MaterialElementId = MaterialElementId };
            face.Loops.AddRange(Loops.Select(l => l.Select(c => c.CreateTransformed(transform)).ToList()));
            return face;
        }

        /// <summary>Exact crossings for lines and arcs: where the curve passes through the plane inside the face.</summary>
        internal override List<double> CurveCrossings(Curve curve)
        {
            var ts = new List<double>();
            if (curve is Line line)
            {
                double dn = line.Direction.DotProduct(FaceNormal);
                if (Math.Abs(dn) > 1e-12) ts.Add((Origin - line.Origin).DotProduct(FaceNormal) / dn);
            }
            else if (curve is Arc arc)
            {
                // (C + r cos t X + r sin t Y - O)·n = 0  →  a cos t + b sin t = c
                double a = arc.Radius * arc.XDirection.DotProduct(FaceNormal), b = arc.Radius * arc.YDirection.DotProduct(FaceNormal);
                double c = (Origin - arc.Center).DotProduct(FaceNormal), r = Math.Sqrt(a * a + b * b);
                if (r > 1e-12 && Math.Abs(c) <= r)
                {
                    double phi = Math.Atan2(b, a), d = Math.Acos(Math.Max(-1, Math.Min(1, c / r)));
                    foreach (double t in new[] { phi + d, phi - d }) ts.Add(arc.ParameterOf(arc.Evaluate(t, false)));
                }
            }
            else return base.CurveCrossings(curve);
            return ts.Where(t => curve.IsInside(t) && IsInside(Map(curve.Evaluate(t, false)))).ToList();
        }
    }
}
