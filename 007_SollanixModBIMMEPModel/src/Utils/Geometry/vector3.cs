/*
 * Implements a mutable 3D vector of doubles that serves both as a point and as a direction. The
 * arithmetic operators and static helpers return new vectors, while Normalize, Scale, Move,
 * Mirror, Rotate and Set change the instance in place. Methods that must keep the original values
 * work on a copy made with the copy constructor, as RotateX and Normal do. == compares normalised
 * directions, whereas IsEqualTo compares raw components; both use an absolute tolerance of about
 * 1e-4. The projection, angle and frame-change helpers are built on the dot-product operator.
 */
namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
    using System;
    using System.Runtime.CompilerServices;
    using Sollanix.ModBIM.CivilModel.Utils.Geometry;

    public class vector3 : entity
    {
        // Fields
        protected double _x;
        protected double _y;
        protected double _z;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3()
        {
            this._x = 0.0;
            this._y = 0.0;
            this._z = 0.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3(double x)
        {
            // Fills all three components with the same value, so new vector3(2) is (2,2,2).
            this._x = x;
            this._y = x;
            this._z = x;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3(double x, double y, double z)
        {
            this._x = x;
            this._y = y;
            this._z = z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3(vector3 vector)
        {
            // Copies the component values, so later changes to either vector do not affect the
            // other. A null argument throws NullReferenceException.
            this.X = vector.X;
            this.Y = vector.Y;
            this.Z = vector.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Each component uses the current culture's default double formatting, for example
            // (1,2.5,0).
            return "(" + this.X.ToString() + "," + this.Y.ToString() + "," + this.Z.ToString() + ")";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator -(vector3 v)
        {
            return new vector3(-v.X, -v.Y, -v.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator +(vector3 v0, vector3 v1)
        {
            return new vector3(v0.X + v1.X, v0.Y + v1.Y, v0.Z + v1.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator -(vector3 v0, vector3 v1)
        {
            return new vector3(v0.X - v1.X, v0.Y - v1.Y, v0.Z - v1.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator *(vector3 v, double factor)
        {
            return new vector3(v.X * factor, v.Y * factor, v.Z * factor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator *(double factor, vector3 v)
        {
            return new vector3(v.X * factor, v.Y * factor, v.Z * factor);
        }

        /// <returns>Dot product</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double operator *(vector3 v0, vector3 v1)
        {
            // With two vectors, * returns the scalar dot product, so v*w is a double while v*2.0
            // is a vector. For example, (1,2,3)*(4,5,6) = 32.
            return v0.X * v1.X + v0.Y * v1.Y + v0.Z * v1.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator /(vector3 v, double factor)
        {
            // A factor of 0 gives infinities or NaN rather than an exception, as usual for double.
            return new vector3(v.X / factor, v.Y / factor, v.Z / factor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DotProduct(vector3 right)
        {
            return this.X * right.X + this.Y * right.Y + this.Z * right.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3 CrossProduct(vector3 right)
        {
            // Right-handed cross product: (1,0,0) crossed with (0,1,0) gives (0,0,1), and swapping
            // the operands negates the result.
            return new vector3(this.Y * right.Z - this.Z * right.Y, this.Z * right.X - this.X * right.Z, this.X * right.Y - this.Y * right.X);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DotProduct(vector3 left, vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 CrossProduct(vector3 left, vector3 right)
        {
            return new vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            // A zero-length vector is divided by 1, so it stays (0,0,0) instead of becoming NaN.
            // Any other vector ends with length 1; for example, (3,0,4) becomes (0.6,0,0.8).
            double length = this.Length;
            if (length == 0.0)
            {
                length = 1.0;
            }
            this.X /= length;
            this.Y /= length;
            this.Z /= length;
        }

        // Properties
        public double this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Indices 0, 1 and 2 map to X, Y and Z. Reading any other index returns X, and the
                // setter ignores such writes.
                switch (index)
                {
                    case 0:
                        return this.X;
                    case 1:
                        return this.Y;
                    case 2:
                        return this.Z;
                    default:
                        return this.X;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                switch (index)
                {
                    case 0:
                        this.X = value;
                        break;
                    case 1:
                        this.Y = value;
                        break;
                    case 2:
                        this.Z = value;
                        break;
                }
            }
        }

        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._x;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._x = value;
            }
        }

        public double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._y;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._y = value;
            }
        }

        public double Z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._z;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._z = value;
            }
        }

        public vector3 Normal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Normalises a copy, so this vector is left unchanged.
                vector3 result = new vector3(this);
                result.Normalize();
                return result;
            }
        }

        public double Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Math.Sqrt(this.X * this.X + this.Y * this.Y + this.Z * this.Z);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(vector3 v0, vector3 v1)
        {
            // Two nulls are equal and exactly one null is unequal. The casts to object keep these
            // null tests from calling this operator recursively.
            if ((object)v0 == null && (object)v1 == null)
            {
                return true;
            }
            if ((object)v0 != null && (object)v1 != null)
            {
                // Normalised copies leave the operands untouched and compare only direction. For
                // example, (1,0,0) == (5,0,0) is true, but (1,0,0) == (-1,0,0) is false. A zero
                // vector stays zero, so it equals only another zero vector.
                vector3 left = new vector3(v0);
                vector3 right = new vector3(v1);
                left.Normalize();
                right.Normalize();
                if (Math.Abs(left.X - right.X) < 9.99999974737875E-05 && Math.Abs(left.Y - right.Y) < 9.99999974737875E-05)
                {
                    return Math.Abs(left.Z - right.Z) < 9.99999974737875E-05;
                }
                return false;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object value)
        {
            // Delegates to ==, so Equals also compares directions. An argument of another type
            // makes the cast throw InvalidCastException.
            return this == (vector3)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(vector3 v0, vector3 v1)
        {
            return !(v0 == v1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScaleX(double scale)
        {
            this.X *= scale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScaleY(double scale)
        {
            this.Y *= scale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScaleZ(double scale)
        {
            this.Z *= scale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Scale(double xscale, double yscale, double zscale)
        {
            // Scales each axis independently in place; for example, Scale(1,1,-1) gives the same
            // result as MirrorZ.
            this.X *= xscale;
            this.Y *= yscale;
            this.Z *= zscale;
        }

        /// <summary>
        /// X轴上平移
        /// </summary>
        /// <param name="move">平移量</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveX(double move)
        {
            this.X += move;
        }

        /// <summary>
        /// Y轴上的平移
        /// </summary>
        /// <param name="move">平移量</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveY(double move)
        {
            this.Y += move;
        }

        /// <summary>
        /// Z轴上的平移
        /// </summary>
        /// <param name="move">平移量</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveZ(double move)
        {
            this.Z += move;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(double xmove, double ymove, double zmove)
        {
            this.X += xmove;
            this.Y += ymove;
            this.Z += zmove;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MirrorX()
        {
            this.X = -this.X;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MirrorY()
        {
            this.Y = -this.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MirrorZ()
        {
            this.Z = -this.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mirror()
        {
            // Negates all three components in place, which gives the same values as unary minus
            // without allocating a new vector.
            this.MirrorX();
            this.MirrorY();
            this.MirrorZ();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RotateX(double rotate)
        {
            // The copy keeps the old Y, because Y is overwritten before Z is computed from it.
            // Angles are in radians and turn right-handed about +X; for example, RotateX(π/2)
            // turns (0,1,0) into (0,0,1).
            vector3 vector = new vector3(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            this.Y = vector.Y * cos - vector.Z * sin;
            this.Z = vector.Y * sin + vector.Z * cos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RotateY(double rotate)
        {
            // Right-handed turn about +Y: RotateY(π/2) turns (0,0,1) into (1,0,0). The copy keeps
            // the old X for the Z update.
            vector3 vector = new vector3(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            this.X = vector.Z * sin + vector.X * cos;
            this.Z = vector.Z * cos - vector.X * sin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RotateZ(double rotate)
        {
            // RotateZ(π/2) turns (1,0,0) into (0,1,0), and Z is unchanged.
            vector3 vector = new vector3(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            this.X = vector.X * cos - vector.Y * sin;
            this.Y = vector.X * sin + vector.Y * cos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Square()
        {
            // Returns the squared length without the square root; ProjectToPlane divides by this
            // for the normal.
            return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double AngleTo(vector3 right)
        {
            // If the product of the two lengths is within 1e-5 of zero, meaning either vector is
            // near zero, the angle is reported as 0.
            double lengthProduct = this.Length * right.Length;
            if (lengthProduct >= -9.99999974737875E-06 && lengthProduct <= 9.99999974737875E-06)
            {
                return 0.0;
            }
            // Rounding can push the cosine just outside [-1,1], where Math.Acos returns NaN, so it
            // is clamped to π or 0. The result is in radians in [0,π]. For example, (1,0,0) and
            // (0,2,0) give a length product of 2 and a cosine of 0, so the angle is π/2.
            double cosine = this * right / lengthProduct;
            if (cosine < -1.0)
            {
                return Math.PI;
            }
            if (cosine > 1.0)
            {
                return 0.0;
            }
            return Math.Acos(cosine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double AngleToPlaneTo(vector3 right, vector3 normal)
        {
            return 0.0;
        }

        /// <summary>
        /// 当前坐标点到平面的垂足坐标
        /// </summary>
        /// <param name="vbase">平面内坐标点</param>
        /// <param name="vnormal">平面外法向量</param>
        /// <returns>投影点坐标信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3 ProjectToPlane(vector3 vbase, vector3 vnormal)
        {
            // Subtracts the part of this - vbase that lies along the normal, so the normal need
            // not be unit length. Example: point (1,2,5), vbase at the origin, normal (0,0,2): the
            // dot product is 10, dividing by Square 4 gives 2.5, and subtracting (0,0,5) gives
            // (1,2,0).
            vector3 vector = new vector3(vnormal);
            return new vector3(this - vector * ((this - vbase) * vector / vector.Square()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3 Perpendicular(vector3 vbase, vector3 vdir)
        {
            // Returns the foot of the perpendicular from this point to the line through vbase
            // along vdir. Example: point (3,4,0), origin, vdir (2,0,0): t = 6/4 = 1.5, so the
            // result is (3,0,0).
            double t = (this - vbase) * vdir / (vdir * vdir);
            return new vector3(vbase + t * vdir);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformToCoordinateSystem(vector3 vbase, vector3 vdirx, vector3 vdiry)
        {
            // Replaces this point with its coordinates in a frame whose origin is vbase and whose
            // axes are vdirx, vdiry and their cross product, all normalised. The axes are not made
            // perpendicular, so vdirx and vdiry must already be at right angles. Example: vbase
            // (1,1,0), vdirx (0,1,0) and vdiry (-1,0,0) give a Z axis of (0,0,1), and point
            // (1,3,0) becomes (2,0,0).
            vector3 vector = new vector3(vdirx);
            vector3 vector2 = new vector3(vdiry);
            vector3 vector3 = vdirx.CrossProduct(vdiry);
            vector.Normalize();
            vector2.Normalize();
            vector3.Normalize();
            vector3 vector4 = this - vbase;
            this.X = vector * vector4;
            this.Y = vector2 * vector4;
            this.Z = vector3 * vector4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqualTo(vector3 right, double Tol)
        {
            vector3 vector = new vector3(this);
            vector3 vector2 = new vector3(right);
            // Compares raw components with a strict < Tol on each axis, unlike ==, which compares
            // directions; so (1,0,0) and (5,0,0) differ here. A Tol of 0 or less makes the result
            // always false.
            if (Math.Abs(vector.X - vector2.X) < Tol && Math.Abs(vector.Y - vector2.Y) < Tol)
            {
                return Math.Abs(vector.Z - vector2.Z) < Tol;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqualTo(vector3 right)
        {
            vector3 vector = new vector3(this);
            vector3 vector2 = new vector3(right);
            if (Math.Abs(vector.X - vector2.X) < 9.99999974737875E-05 && Math.Abs(vector.Y - vector2.Y) < 9.99999974737875E-05)
            {
                return Math.Abs(vector.Z - vector2.Z) < 9.99999974737875E-05;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUnitLength()
        {
            // True when the length is within about 1e-4 of 1, as after Normalize on a non-zero
            // vector.
            return Math.Abs(this.Length - 1.0) < 9.99999974737875E-05;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsZeroLength()
        {
            // True for the zero vector and for any vector shorter than about 1e-4.
            return this.Length < 9.99999974737875E-05;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double TripleProduct(vector3 middle, vector3 right)
        {
            // Scalar triple product this·(middle×right), the signed volume spanned by the three
            // vectors. It is 0 when they are coplanar and 1 for the X, Y and Z unit axes in that
            // order.
            return this.DotProduct(middle.CrossProduct(right));
        }
    }
}
