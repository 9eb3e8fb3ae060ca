// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ExtrusionAnalyzer: for a solid that is an extrusion along the
// direction (every face parallel or perpendicular to it), the base face: the solid's outline laid on the plane.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExtrusionAnalyzer
    {
        private readonly Face extrusionBase;

        private ExtrusionAnalyzer(Face extrusionBase) { this.extrusionBase = extrusionBase; }

        public static ExtrusionAnalyzer Create(Solid solid, Plane plane, XYZ direction)
        {
            XYZ dir = direction.Normalize();
            foreach (Face f in solid.FaceList)
            {
                bool along = f is PlanarFace pf
                    ? pf.FaceNormal.CrossProduct(dir).IsZeroLength() || System.Math.Abs(pf.FaceNormal.DotProduct(dir)) < 1e-9
                    : f is CylindricalFace cf && cf.Axis.CrossProduct(dir).IsZeroLength();
                if (!along) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The solid is not an extrusion along the direction.");
            }
            PlanarFace bottom = solid.FaceList.OfType<PlanarFace>().Where(f => f.FaceNormal.DotProduct(dir) < 0)
                .OrderBy(f => (f.Origin - plane.Origin).DotProduct(dir)).FirstOrDefault();
            if (bottom == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The solid has no base face.");
            // Lay the base on the plane along the direction.
            double shift = (plane.Origin - bottom.Origin).DotProduct(plane.Normal) / dir.DotProduct(plane.Normal);
            return new ExtrusionAnalyzer(bottom.CopyTransformed(Transform.CreateTranslation(dir * shift)));
        }

        public Face GetExtrusionBase() => extrusionBase;
    }
}
