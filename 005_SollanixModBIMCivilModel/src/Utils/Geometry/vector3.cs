/*
 * A mutable 3D vector of doubles deriving from entity, used both as a point and as a direction.
 * Operators and static helpers return new instances, while Move, Mirror, Scale, Rotate, Set,
 * Normalize and TransformToCoordinateSystem change this instance in place. Members that need the
 * old values, such as Normal, the rotations and ==, first copy through the copy constructor. There
 * are two notions of equality: == and Equals compare normalized directions within a fixed
 * tolerance, while IsEqualTo compares raw components.
 */
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class vector3 : entity
    {
        protected double _x;

        protected double _y;

        protected double _z;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3()
        {
            _x = (_y = (_z = 0.0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3(double value)
        {
            _x = (_y = (_z = value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3(vector3 source)
        {
            // Copies through the properties, so the new instance shares no state with source; a
            // null source throws NullReferenceException.
            X = source.X;
            Y = source.Y;
            Z = source.Z;
        }

        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _x;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _x = value;
            }
        }

        public double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _y;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _y = value;
            }
        }

        public double Z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _z;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _z = value;
            }
        }

        public double Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Euclidean norm; for (3,4,0) this is 5.
                return Math.Sqrt(X * X + Y * Y + Z * Z);
            }
        }

        public vector3 Normal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Works on a copy, so reading Normal leaves this vector unchanged; a zero vector
                // yields a zero vector because Normalize then divides by 1.
                vector3 normal = new vector3(this);
                normal.Normalize();
                return normal;
            }
        }

        public double this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Indexes 0, 1 and 2 map to X, Y and Z; any other index reads X rather than
                // throwing.
                switch (index)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    default:
                        if (index == 2)
                        {
                            return Z;
                        }
                        return X;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An index outside 0 to 2 matches no case, and the write is dropped.
                switch (index)
                {
                    case 0:
                        X = value;
                        break;
                    case 1:
                        Y = value;
                        break;
                    case 2:
                        Z = value;
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 CrossProduct(vector3 left, vector3 right)
        {
            // Right-handed cross product: (1,0,0) x (0,1,0) gives (0,0,1), and swapping the
            // operands negates the result.
            return new vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DotProduct(vector3 left, vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator +(vector3 left, vector3 right)
        {
            return new vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator /(vector3 vector, double factor)
        {
            // Dividing by zero yields infinities or NaN under IEEE double rules rather than an
            // exception.
            return new vector3(vector.X / factor, vector.Y / factor, vector.Z / factor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(vector3 left, vector3 right)
        {
            // Casting to object tests for null without recursing into this operator; two nulls are
            // equal, and one null against a vector is not.
            if ((object)left == null && (object)right == null)
            {
                return true;
            }
            if ((object)left != null && (object)right != null)
            {
                // Both sides are normalized copies, so only direction is compared: (1,0,0) ==
                // (2,0,0) is true, while (1,0,0) == (-1,0,0) is false. Two zero vectors compare
                // equal because Normalize leaves them at zero.
                vector3 first = new vector3(left);
                vector3 second = new vector3(right);
                first.Normalize();
                second.Normalize();
                return (Math.Abs(first.X - second.X) < 9.99999974737875E-05) && (Math.Abs(first.Y - second.Y) < 9.99999974737875E-05) && (Math.Abs(first.Z - second.Z) < 9.99999974737875E-05);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(vector3 left, vector3 right)
        {
            // Defined through == so the two operators always agree.
            return !(left == right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator *(vector3 vector, double factor)
        {
            return new vector3(vector.X * factor, vector.Y * factor, vector.Z * factor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator *(double factor, vector3 vector)
        {
            return new vector3(vector.X * factor, vector.Y * factor, vector.Z * factor);
        }

        /// <summary>
        /// Vector times vector is the dot product, not a component-wise product; AngleTo,
        /// Perpendicular, ProjectToPlane and TransformToCoordinateSystem rely on this overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double operator *(vector3 left, vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator -(vector3 left, vector3 right)
        {
            return new vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector3 operator -(vector3 vector)
        {
            return new vector3(-vector.X, -vector.Y, -vector.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double AngleTo(vector3 other)
        {
            // When either vector has near-zero length the angle is undefined, so 0 is returned
            // instead of dividing by a tiny product.
            double lengthProduct = Length * other.Length;
            if (lengthProduct < 9.99999974737875E-06 && lengthProduct > -9.99999974737875E-06)
            {
                return 0.0;
            }
            double cosine = this * other / lengthProduct;
            // Rounding can push the cosine slightly outside [-1, 1], where Math.Acos returns NaN,
            // so it is clamped to π or 0. The result is unsigned, in 0..π; for example, (1,0,0)
            // and (0,1,0) give cosine 0 and an angle of π/2.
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3 CrossProduct(vector3 other)
        {
            // Same formula as the static CrossProduct, with this as the left operand.
            return new vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DotProduct(vector3 other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object value)
        {
            // The cast throws InvalidCastException for any object that is not a vector3; a null
            // argument becomes a null vector3 and compares unequal to this.
            return this == (vector3)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqualTo(vector3 other, double Tol)
        {
            // Unlike ==, this compares raw components, so (1,0,0) and (2,0,0) differ; each axis
            // must differ by strictly less than Tol.
            vector3 first = new vector3(this);
            vector3 second = new vector3(other);
            return Math.Abs(first.X - second.X) < Tol && Math.Abs(first.Y - second.Y) < Tol && Math.Abs(first.Z - second.Z) < Tol;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqualTo(vector3 other)
        {
            vector3 first = new vector3(this);
            vector3 second = new vector3(other);
            // The same component test, using the fixed tolerance that == uses.
            return Math.Abs(first.X - second.X) < 9.99999974737875E-05 && Math.Abs(first.Y - second.Y) < 9.99999974737875E-05 && Math.Abs(first.Z - second.Z) < 9.99999974737875E-05;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUnitLength()
        {
            return Math.Abs(Length - 1.0) < 9.99999974737875E-05;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsZeroLength()
        {
            // Tested on Length, so the whole norm must fall under the tolerance, not just each
            // component.
            return Length < 9.99999974737875E-05;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mirror()
        {
            // Negating every component reverses the vector in place, like unary minus but without
            // creating a new instance.
            MirrorX();
            MirrorY();
            MirrorZ();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MirrorX()
        {
            X = -X;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MirrorY()
        {
            Y = -Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MirrorZ()
        {
            Z = -Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(double xmove, double ymove, double zmove)
        {
            X += xmove;
            Y += ymove;
            Z += zmove;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveX(double move)
        {
            X += move;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveY(double move)
        {
            Y += move;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveZ(double move)
        {
            Z += move;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            // A zero vector would divide by zero and fill with NaN, so its length is replaced by 1
            // and the vector stays zero.
            double length = Length;
            if (length == 0.0)
            {
                length = 1.0;
            }
            X /= length;
            Y /= length;
            Z /= length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3 Perpendicular(vector3 vbase, vector3 vdir)
        {
            // Projects this point onto the line through vbase along vdir and returns the foot of
            // the perpendicular. vdir need not be unit length, because the scale is divided by its
            // squared length. Example: this (1,1,0), vbase at the origin and vdir (1,0,0) give
            // scale 1 and the result (1,0,0).
            double scale = (this - vbase) * vdir / (vdir * vdir);
            return new vector3(vbase + scale * vdir);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector3 ProjectToPlane(vector3 vbase, vector3 vnormal)
        {
            // Removes the part of (this - vbase) that lies along vnormal, leaving the point on the
            // plane through vbase. Example: this (1,2,3), vbase at the origin and normal (0,0,2)
            // give a dot product of 6; dividing by Square 4 gives 1.5, and subtracting (0,0,3)
            // gives (1,2,0).
            vector3 normal = new vector3(vnormal);
            return new vector3(this - normal * ((this - vbase) * normal / normal.Square()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RotateX(double rotate)
        {
            // The copy keeps the old Y for computing Z after Y has been overwritten. A positive
            // angle in radians turns counter-clockwise about the axis, so RotateX by π/2 maps
            // (0,1,0) to (0,0,1).
            vector3 original = new vector3(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            Y = original.Y * cos - original.Z * sin;
            Z = original.Y * sin + original.Z * cos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RotateY(double rotate)
        {
            // Same copy-first pattern about Y: rotating by π/2 maps (0,0,1) to (1,0,0).
            vector3 original = new vector3(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            X = original.Z * sin + original.X * cos;
            Z = original.Z * cos - original.X * sin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RotateZ(double rotate)
        {
            // About Z: rotating by π/2 maps (1,0,0) to (0,1,0).
            vector3 original = new vector3(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            X = original.X * cos - original.Y * sin;
            Y = original.X * sin + original.Y * cos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Scale(double xscale, double yscale, double zscale)
        {
            X *= xscale;
            Y *= yscale;
            Z *= zscale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScaleX(double scale)
        {
            X *= scale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScaleY(double scale)
        {
            Y *= scale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScaleZ(double scale)
        {
            Z *= scale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Square()
        {
            // Squared length without the square root; ProjectToPlane divides by it.
            return X * X + Y * Y + Z * Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Joins a prefix, X, a separator, Y, the same separator, Z and a suffix, each text
            // piece fetched by numeric key; the numbers use the current culture's default
            // formatting.
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4078) + X.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4072) + Y.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4072) + Z.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1242);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformToCoordinateSystem(vector3 vbase, vector3 vdirx, vector3 vdiry)
        {
            // Re-expresses this point in the frame with origin vbase and axes vdirx, vdiry and
            // their cross product, replacing X, Y and Z with dot products on the normalized axes.
            // This is a true change of coordinates only when vdirx and vdiry are perpendicular.
            // Example: this (3,2,0), vbase (1,1,0), vdirx (0,2,0) and vdiry (-1,0,0) give axis Z
            // (0,0,1), offset (2,1,0) and the result (1,-2,0).
            vector3 axisX = new vector3(vdirx);
            vector3 axisY = new vector3(vdiry);
            vector3 axisZ = vdirx.CrossProduct(vdiry);
            axisX.Normalize();
            axisY.Normalize();
            axisZ.Normalize();
            vector3 offset = this - vbase;
            X = axisX * offset;
            Y = axisY * offset;
            Z = axisZ * offset;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double TripleProduct(vector3 middle, vector3 right)
        {
            // Scalar triple product this · (middle × right), the signed volume spanned by the
            // three vectors: it is 1 for the X, Y and Z unit vectors and 0 when they are coplanar.
            return DotProduct(middle.CrossProduct(right));
        }
    }
}
