// Stand-in for PresentationCore's System.Windows.Media.Media3D.Vector3D: a 3-D vector of doubles.
using System;

namespace System.Windows.Media.Media3D
{
    /// <summary>
    /// Normalize divides each component straight by Length, unlike WPF, which first divides by the
    /// largest absolute component so the squared length cannot overflow.
    /// </summary>
    public struct Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public void Normalize()
        {
            var length = Length;
            X /= length;
            Y /= length;
            Z /= length;
        }

        public static Vector3D CrossProduct(Vector3D a, Vector3D b) =>
            new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static double DotProduct(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>
        /// The angle in degrees, 0 to 180.
        /// </summary>
        public static double AngleBetween(Vector3D a, Vector3D b)
        {
            a.Normalize();
            b.Normalize();
            return Math.Atan2(CrossProduct(a, b).Length, DotProduct(a, b)) * 180 / Math.PI;
        }

        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3D operator -(Vector3D v) => new Vector3D(-v.X, -v.Y, -v.Z);

        public static Vector3D operator *(Vector3D v, double scalar) => new Vector3D(v.X * scalar, v.Y * scalar, v.Z * scalar);

        public static Vector3D operator *(double scalar, Vector3D v) => v * scalar;
    }
}
