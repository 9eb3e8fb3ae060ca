// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plane, an origin with orthonormal X, Y and normal vectors; computes for real.
using System;

namespace Autodesk.Revit.DB
{
    public class Plane
    {
        /// <summary>The plane through the origin with the given normal; X and Y are chosen as in Revit (X horizontal where it can be).</summary>
        public Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize();
            Origin = origin;
            XVec = Math.Abs(Normal.Z) > 1 - 1e-9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(Normal).Normalize();
            YVec = Normal.CrossProduct(XVec);
        }

        public Plane(XYZ xVec, XYZ yVec, XYZ origin)
        {
            XVec = xVec.Normalize();
            Normal = XVec.CrossProduct(yVec).Normalize();
            YVec = Normal.CrossProduct(XVec);
            Origin = origin;
        }

        public XYZ Origin { get; }
        public XYZ Normal { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }

        /// <summary>The point's coordinates in the plane and its distance from it (both as in Revit's Surface.Project).</summary>
        public void Project(XYZ point, out UV uv, out double distance)
        {
            XYZ d = point - Origin;
            uv = new UV(d.DotProduct(XVec), d.DotProduct(YVec));
            distance = Math.Abs(d.DotProduct(Normal));
        }

        internal double SignedDistanceTo(XYZ point) => (point - Origin).DotProduct(Normal);
        internal XYZ ProjectPoint(XYZ point) => point - Normal * SignedDistanceTo(point);
    }
}
