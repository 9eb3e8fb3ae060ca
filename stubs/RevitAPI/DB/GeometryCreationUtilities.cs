// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GeometryCreationUtilities, making solids from profiles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class GeometryCreationUtilities
    {
        /// <summary>
        /// The solid swept by the planar profile along the direction: a bottom and a top face, and a side face per
        /// profile curve (planar for lines, cylindrical for arcs). Loops inside an odd number of others are holes.
        /// </summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            if (profileLoops == null || profileLoops.Count == 0 || profileLoops.Any(l => l.IsOpen()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The profile loops must be closed.");
            XYZ dir = extrusionDir.Normalize() * Math.Sign(extrusionDist);
            double dist = Math.Abs(extrusionDist);
            if (dist < 1e-9 || dir.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentException("The extrusion distance is too small.");
            Plane plane = profileLoops[0].GetPlane();
            XYZ nd = plane.Normal.DotProduct(dir) >= 0 ? plane.Normal : -plane.Normal;
            if (Math.Abs(nd.DotProduct(dir)) < 1e-9) throw new Autodesk.Revit.Exceptions.ArgumentException("The direction lies in the profile's plane.");

            // Orient every loop: outer loops counterclockwise about the direction, holes clockwise.
            var loops = new List<List<Curve>>();
            foreach (CurveLoop l in profileLoops)
            {
                XYZ p = l.First().GetEndPoint(0);
                int depth = profileLoops.Count(o => o != l && Encloses(o, p, nd));
                bool ccw = l.IsCounterclockwise(nd);
                List<Curve> curves = l.ToList();
                if (ccw != (depth % 2 == 0)) curves = curves.Select(c => c.CreateReversed()).Reverse().ToList();
                loops.Add(curves);
            }
            XYZ h = dir * dist;
            var faces = new List<Face>();
            var bottomLoops = loops.Select(l => l.Select(c => c.CreateReversed()).Reverse().ToList()).ToList();
            var topLoops = loops.Select(l => l.Select(c => c.CreateTransformed(Transform.CreateTranslation(h))).ToList()).ToList();
            // Outer loop first on each cap.
            Func<List<List<Curve>>, XYZ, List<List<Curve>>> outerFirst = (ls, n) => ls.OrderByDescending(l => CurveLoop.Create(l).AreaVector().DotProduct(n)).ToList();
            faces.Add(new PlanarFace(plane.Origin, -nd, outerFirst(bottomLoops, -nd)));
            foreach (List<Curve> loop in loops)
                foreach (Curve c in loop)
                    faces.Add(SideFace(c, dir, dist));
            faces.Add(new PlanarFace(plane.Origin + h, nd, outerFirst(topLoops, nd)));
            return new Solid(faces);
        }

        private static Face SideFace(Curve c, XYZ dir, double dist)
        {
            XYZ h = dir * dist;
            XYZ p0 = c.GetEndPoint(0), p1 = c.GetEndPoint(1);
            if (c is Arc arc && arc.Normal.CrossProduct(dir).IsZeroLength())
                return new CylindricalFace(arc, dir, dist, Math.Sign(arc.Normal.DotProduct(dir)));
            var loop = new List<Curve> { c, Line.CreateBound(p1, p1 + h), c.CreateTransformed(Transform.CreateTranslation(h)).CreateReversed(), Line.CreateBound(p0 + h, p0) };
            XYZ normal = (p1 - p0).CrossProduct(dir);
            if (normal.IsZeroLength()) normal = c.ComputeDerivatives(0.5, true).BasisX.CrossProduct(dir);
            return new PlanarFace(p0, normal, new[] { loop });
        }

        /// <summary>Whether the point lies inside the loop, seen along the normal.</summary>
        internal static bool Encloses(CurveLoop loop, XYZ point, XYZ normal)
        {
            var plane = new Plane(normal, point);
            List<UV> pts = loop.Points().Select(p => { plane.Project(p, out UV uv, out _); return uv; }).ToList();
            bool inside = false;
            for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
                if ((pts[i].V > 0) != (pts[j].V > 0) && 0 < (pts[j].U - pts[i].U) * (0 - pts[i].V) / (pts[j].V - pts[i].V) + pts[i].U)
                    inside = !inside;
            return inside;
        }
    }
}
