/*
 * Extends vector3 with a fourth component W, which its own constructors, arithmetic operators and
 * four-component dot product use. Inherited members such as Length, Normalize, == and the
 * rotations still see only X, Y and Z. The operators declared here apply when both operands are
 * vector4. Mixing a vector4 with a plain vector3 selects the vector3 operators, which return a
 * vector3 without W.
 */
namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
    using System.Runtime.CompilerServices;

    public class vector4 : vector3
    {
        // Fields
        private double _w;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector4()
        {
            // Ends with all four components at zero, whereas the other constructors start W at 1.
            this._w = 1.0;
            this._x = 0.0;
            this._y = 0.0;
            this._z = 0.0;
            this._w = 0.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector4(double x, double y, double z)
            : base(x, y, z)
        {
            // Points built from three coordinates get W = 1, so new vector4(2,3,4) is (2,3,4,1).
            this._w = 1.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector4(double x, double y, double z, double w)
            : base(x, y, z)
        {
            this._w = 1.0;
            this.W = w;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector4(vector3 vector)
            : base(vector)
        {
            this._w = 1.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector4(vector3 posi, double w)
            : base(posi)
        {
            this._w = 1.0;
            this.W = w;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator +(vector4 v0, vector4 v1)
        {
            // W is added as well, so two points with W = 1 sum to a vector with W = 2.
            return new vector4(v0.X + v1.X, v0.Y + v1.Y, v0.Z + v1.Z, v0.W + v1.W);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator /(vector4 v, double factor)
        {
            // Division also scales W, so (2,4,6,2)/2 gives (1,2,3,1).
            return new vector4(v.X / factor, v.Y / factor, v.Z / factor, v.W / factor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator *(vector4 v, double factor)
        {
            return new vector4(v.X * factor, v.Y * factor, v.Z * factor, v.W * factor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator *(double factor, vector4 v)
        {
            return new vector4(v.X * factor, v.Y * factor, v.Z * factor, v.W * factor);
        }

        /// <returns>Dot product</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double operator *(vector4 v0, vector4 v1)
        {
            // Dot product over all four components; for example, (1,2,3,1)·(1,1,1,1) = 7.
            return v0.X * v1.X + v0.Y * v1.Y + v0.Z * v1.Z + v0.W * v1.W;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator -(vector4 v0, vector4 v1)
        {
            return new vector4(v0.X - v1.X, v0.Y - v1.Y, v0.Z - v1.Z, v0.W - v1.W);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator -(vector4 v)
        {
            return new vector4(-v.X, -v.Y, -v.Z, -v.W);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(double x, double y, double z, double w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        // Properties
        public double W
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._w;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._w = value;
            }
        }
    }
}
