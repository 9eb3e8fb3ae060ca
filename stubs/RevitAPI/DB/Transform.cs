// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Transform, an affine map (origin and three basis vectors); computes for real.
using System;

namespace Autodesk.Revit.DB
{
    public class Transform : IDisposable
    {
        /// <summary>
        /// A null source throws NullReferenceException here, where Revit throws
        /// ArgumentNullException.
        /// </summary>
        public Transform(Transform source)
        {
            Origin = source.Origin;
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
        }

        private Transform(XYZ origin, XYZ x, XYZ y, XYZ z)
        {
            Origin = origin;
            BasisX = x;
            BasisY = y;
            BasisZ = z;
        }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        /// <summary>A new identity transform each time, as callers may change it.</summary>
        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>Rotation by the angle (right-handed) about the axis through the origin.</summary>
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle);
            XYZ Rotate(XYZ v) => v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
            var t = new Transform(XYZ.Zero, Rotate(XYZ.BasisX), Rotate(XYZ.BasisY), Rotate(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }

        public static Transform CreateReflection(Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            XYZ Reflect(XYZ v) => v - n * (2 * n.DotProduct(v));
            var t = new Transform(XYZ.Zero, Reflect(XYZ.BasisX), Reflect(XYZ.BasisY), Reflect(XYZ.BasisZ));
            t.Origin = plane.Origin - t.OfVector(plane.Origin);
            return t;
        }

        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
        public XYZ OfVector(XYZ vec) => BasisX * vec.X + BasisY * vec.Y + BasisZ * vec.Z;

        public XYZ get_Basis(int index) => index == 0 ? BasisX : index == 1 ? BasisY : index == 2 ? BasisZ
            : throw new ArgumentOutOfRangeException(nameof(index));

        public void set_Basis(int index, XYZ basis)
        {
            if (index == 0) BasisX = basis;
            else if (index == 1) BasisY = basis;
            else if (index == 2) BasisZ = basis;
            else throw new ArgumentOutOfRangeException(nameof(index));
        }

        public double Determinant => BasisX.TripleProduct(BasisY, BasisZ);
        public double Scale => Math.Pow(Math.Abs(Determinant), 1.0 / 3.0);
        public bool IsTranslation => BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);

        public Transform Inverse
        {
            get
            {
                // Rows of the inverse of the 3x3 basis matrix are the cross products over the determinant.
                double det = Determinant;
                if (Math.Abs(det) < 1e-12) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transform is not invertible.");
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det;
                XYZ r1 = BasisZ.CrossProduct(BasisX) / det;
                XYZ r2 = BasisX.CrossProduct(BasisY) / det;
                var inv = new Transform(XYZ.Zero,
                    new XYZ(r0.X, r1.X, r2.X), new XYZ(r0.Y, r1.Y, r2.Y), new XYZ(r0.Z, r1.Z, r2.Z));
                inv.Origin = -inv.OfVector(Origin);
                return inv;
            }
        }

        /// <summary>This transform applied after the right one.</summary>
        public Transform Multiply(Transform right) =>
            new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        /// <summary>
        /// Does nothing, so the transform stays usable after disposal, where Revit's Dispose frees
        /// the wrapped native object.
        /// </summary>
        public void Dispose() { }
    }
}
