/*
 * A mutable 2D vector of doubles stored in two protected fields. Arithmetic operators and
 * properties such as normal and perp return new instances, while Move, Scale, Mirror, Normalize,
 * Set and TransformToCoordinateSystem change the instance in place. Tolerance tests take a GeomTol
 * and compare against its vectol. The == operator compares normalized directions using
 * GeomUtil.EPS, while Equals compares exact components. Angles come from Math.Atan2 and are
 * shifted up by 2π when they fall below a threshold.
 */
using System;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class vector2 : entity2
    {
        public vector2()
        {
            this._x = 0.0;
            this._y = 0.0;
        }

        /// <summary>
        /// Sets both components to the same value, so vector2(3) is (3,3).
        /// </summary>
        public vector2(double value)
        {
            this._x = value;
            this._y = value;
        }

        public vector2(double x, double y)
        {
            this._x = x;
            this._y = y;
        }

        /// <summary>
        /// Copies the components through the properties, so the new vector shares no state with
        /// source; a null source throws NullReferenceException.
        /// </summary>
        public vector2(vector2 source)
        {
            this.X = source.X;
            this.Y = source.Y;
        }

        public double angle
        {
            get
            {
                double radians = Math.Atan2(this.Y, this.X);
                // Math.Atan2 returns radians in (-π, π], and any value below GeomUtil.EPS has 2π
                // added, so (0,-1) gives -π/2 + 2π = 3π/2 instead of -π/2.
                bool isBelowTolerance = radians < GeomUtil.EPS;
                double result;
                if (isBelowTolerance)
                {
                    result = (Math.PI * 2) + radians;
                }
                else
                {
                    result = radians;
                }
                return result;
            }
        }

        public double X
        {
            get
            {
                return this._x;
            }
            set
            {
                this._x = value;
            }
        }

        public double Y
        {
            get
            {
                return this._y;
            }
            set
            {
                this._y = value;
            }
        }

        /// <summary>
        /// Euclidean length, for example 5 for (3,4); Square returns the same sum without the root.
        /// </summary>
        public double length
        {
            get
            {
                return Math.Sqrt(this.X * this.X + this.Y * this.Y);
            }
        }

        /// <summary>
        /// Returns a normalized copy and leaves this vector unchanged; a zero vector comes back as
        /// (0,0) because Normalize divides by 1 when the length is 0.
        /// </summary>
        public vector2 normal
        {
            get
            {
                vector2 vector = new vector2(this);
                vector.Normalize();
                return vector;
            }
        }

        /// <summary>
        /// A quarter turn counterclockwise with the length unchanged, so (1,0) gives (0,1) and
        /// (3,4) gives (-4,3).
        /// </summary>
        public vector2 perp
        {
            get
            {
                return new vector2(-this.Y, this.X);
            }
        }

        /// <summary>
        /// Index 0 maps to X and 1 maps to Y; any other index reads X, and a write to it does
        /// nothing, with no exception thrown.
        /// </summary>
        public double this[int index]
        {
            get
            {
                double result;
                switch (index)
                {
                    case 0:
                        result = this.X;
                        break;
                    case 1:
                        result = this.Y;
                        break;
                    default:
                        result = this.X;
                        break;
                }
                return result;
            }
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
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The result carries only a Z component, the signed area of the parallelogram the two
        /// vectors span: (1,0) and (0,1) give z = 1, and swapping the arguments gives -1.
        /// </summary>
        public static vector3 CrossProduct(vector2 left, vector2 right)
        {
            return new vector3(0.0, 0.0, left.X * right.Y - left.Y * right.X);
        }

        public static double DotProduct(vector2 left, vector2 right)
        {
            return left.X * right.X + left.Y * right.Y;
        }

        public static vector2 operator +(vector2 left, vector2 right)
        {
            return new vector2(left.X + right.X, left.Y + right.Y);
        }

        /// <summary>
        /// Division by 0.0 follows IEEE double rules and yields infinities or NaN rather than
        /// throwing.
        /// </summary>
        public static vector2 operator /(vector2 vector, double factor)
        {
            return new vector2(vector.X / factor, vector.Y / factor);
        }

        /// <summary>
        /// Compares directions, not components: both sides are normalized copies, and each
        /// component must differ by less than GeomUtil.EPS. So (1,0) == (2,0) is true even though
        /// Equals returns false for the same pair.
        /// </summary>
        public static bool operator ==(vector2 left, vector2 right)
        {
            // The object casts make these plain reference null checks instead of calls back into
            // this operator.
            bool bothNull = (object)left == null && (object)right == null;
            bool result;
            if (bothNull)
            {
                result = true;
            }
            else
            {
                bool bothSet = (object)left != null && (object)right != null;
                if (bothSet)
                {
                    vector2 leftNormal = new vector2(left);
                    vector2 rightNormal = new vector2(right);
                    leftNormal.Normalize();
                    rightNormal.Normalize();
                    bool isSame = Math.Abs(leftNormal.X - rightNormal.X) < GeomUtil.EPS && Math.Abs(leftNormal.Y - rightNormal.Y) < GeomUtil.EPS;
                    result = isSame;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// With a non-null left operand this is the negation of ==; with a null left operand it is
        /// true only when right is non-null.
        /// </summary>
        public static bool operator !=(vector2 left, vector2 right)
        {
            if ((object)left != null)
            {
                return !(left == right);
            }
            return (object)right != null;
        }

        public static vector2 operator *(vector2 vector, double factor)
        {
            return new vector2(vector.X * factor, vector.Y * factor);
        }

        public static vector2 operator *(double factor, vector2 vector)
        {
            return new vector2(vector.X * factor, vector.Y * factor);
        }

        /// <summary>
        /// Vector times vector is the dot product, the same sum as DotProduct; Perpendicular,
        /// ProjectToPlane and TransformToCoordinateSystem rely on it.
        /// </summary>
        public static double operator *(vector2 left, vector2 right)
        {
            return left.X * right.X + left.Y * right.Y;
        }

        public static vector2 operator -(vector2 left, vector2 right)
        {
            return new vector2(left.X - right.X, left.Y - right.Y);
        }

        public static vector2 operator -(vector2 vector)
        {
            return new vector2(-vector.X, -vector.Y);
        }

        /// <summary>
        /// Returns the unsigned angle between the two directions, in [0, π]. Each Atan2 result
        /// below GeomUtil.ZERO is moved up by 2π, and a difference greater than π is replaced by
        /// its complement. For (1,1) and (1,-1) the angles are π/4 and 7π/4, and the difference
        /// 3π/2 becomes π/2.
        /// </summary>
        public double AngleTo(vector2 other)
        {
            double thisAngle = Math.Atan2(this.Y, this.X);
            double otherAngle = Math.Atan2(other.Y, other.X);
            bool thisBelowTolerance = thisAngle < GeomUtil.ZERO;
            if (thisBelowTolerance)
            {
                thisAngle += Math.PI * 2;
            }
            bool otherBelowTolerance = otherAngle < GeomUtil.ZERO;
            if (otherBelowTolerance)
            {
                otherAngle += Math.PI * 2.0;
            }
            double difference = Math.Abs(thisAngle - otherAngle);
            bool isWithinHalfTurn = difference <= Math.PI;
            double result;
            if (isWithinHalfTurn)
            {
                result = difference;
            }
            else
            {
                result = Math.PI * 2.0 - difference;
            }
            return result;
        }

        public vector3 CrossProduct(vector2 other)
        {
            return new vector3(0.0, 0.0, this.X * other.Y - this.Y * other.X);
        }

        public double DotProduct(vector2 other)
        {
            return this.X * other.X + this.Y * other.Y;
        }

        /// <summary>
        /// Unlike ==, this compares exact components with no tolerance, so (1,0) and (2,0) are not
        /// Equal; any non-vector2 argument returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isNull = obj == null;
            bool result;
            if (isNull)
            {
                result = false;
            }
            else
            {
                vector2 vector = obj as vector2;
                bool isOtherType = (object)vector == null;
                if (isOtherType)
                {
                    result = false;
                }
                else
                {
                    bool differs = this.X != vector.X || this.Y != vector.Y;
                    if (differs)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsCondirectionalTo(vector2 other, GeomTol tolerance)
        {
            // This tests the 2D cross product, and the dot product must be positive so that
            // opposite directions fail. Because the cross product grows with both lengths, the
            // tolerance is not a fixed angle.
            return Math.Abs(this.X * other.Y - other.X * this.Y) < tolerance.vectol && this.X * other.X + this.Y * other.Y > 0.0;
        }

        /// <summary>
        /// Each component is checked separately against vectol, so the accepted region around other
        /// is a square rather than a circle.
        /// </summary>
        public bool IsEqualTo(vector2 other, GeomTol tolerance)
        {
            double value = Math.Abs(this.X - other.X);
            double value2 = Math.Abs(this.Y - other.Y);
            return value < tolerance.vectol && value2 < tolerance.vectol;
        }

        public bool IsParallelTo(vector2 other, GeomTol tolerance)
        {
            // This is IsCondirectionalTo's cross-product test without its dot-product test, so
            // anti-parallel vectors count as parallel and longer vectors need a smaller angle to
            // pass.
            return Math.Abs(this.X * other.Y - other.X * this.Y) < tolerance.vectol;
        }

        /// <summary>
        /// Uses the raw dot product, which grows with both lengths, so the angle that passes
        /// shrinks as the vectors get longer.
        /// </summary>
        public bool IsPerpendicularTo(vector2 other, GeomTol tolerance)
        {
            return Math.Abs(this.X * other.X + this.Y * other.Y) < tolerance.vectol;
        }

        public bool IsUnitLength(GeomTol tolerance)
        {
            return Math.Abs(this.length - 1.0) < tolerance.vectol;
        }

        public bool IsZeroLength(GeomTol tolerance)
        {
            return Math.Abs(this.length) < tolerance.vectol;
        }

        /// <summary>
        /// Negating both components is a half turn about the origin, the same result as unary minus
        /// but applied in place.
        /// </summary>
        public void Mirror()
        {
            this.MirrorX();
            this.MirrorY();
        }

        public void MirrorX()
        {
            this.X = -this.X;
        }

        public void MirrorY()
        {
            this.Y = -this.Y;
        }

        /// <summary>
        /// Mutates this instance, unlike the + operator, which returns a new vector.
        /// </summary>
        public void Move(double xmove, double ymove)
        {
            this.X += xmove;
            this.Y += ymove;
        }

        public void MoveX(double move)
        {
            this.X += move;
        }

        public void MoveY(double move)
        {
            this.Y += move;
        }

        /// <summary>
        /// A zero-length vector is divided by 1 and stays (0,0) instead of becoming NaN; otherwise
        /// (3,4) becomes (0.6,0.8).
        /// </summary>
        public void Normalize()
        {
            double vectorLength = this.length;
            bool isZero = vectorLength == 0.0;
            if (isZero)
            {
                vectorLength = 1.0;
            }
            this.X /= vectorLength;
            this.Y /= vectorLength;
        }

        /// <summary>
        /// Returns the foot of the perpendicular from this point to the line through vbase along
        /// vdir, leaving this vector unchanged. For this (3,4), vbase (0,0) and vdir (2,0), factor
        /// = 6/4 = 1.5 and the result is (3,0). A zero vdir makes the denominator 0.
        /// </summary>
        public vector2 Perpendicular(vector2 vbase, vector2 vdir)
        {
            double factor = (this - vbase) * vdir / (vdir * vdir);
            return new vector2(vbase + factor * vdir);
        }

        /// <summary>
        /// Moves this point along vnormal onto the line through vbase perpendicular to vnormal. For
        /// this (3,4), vbase (0,0) and vnormal (0,2), factor = 8/4 = 2, giving (3,4) - (0,4) =
        /// (3,0).
        /// </summary>
        public vector2 ProjectToPlane(vector2 vbase, vector2 vnormal)
        {
            vector2 vector = new vector2(vnormal);
            double factor = (this - vbase) * vector / vector.Square();
            return new vector2(this - vector * factor);
        }

        /// <summary>
        /// Rotates counterclockwise by rotate radians and returns a new vector. For example, (1,0)
        /// rotated by π/2 gives (0,1), up to rounding in Math.Cos.
        /// </summary>
        public vector2 RotateTo(double rotate)
        {
            vector2 vector = new vector2(this);
            double sin = Math.Sin(rotate);
            double cos = Math.Cos(rotate);
            double rotatedX = vector.X * cos - vector.Y * sin;
            double rotatedY = vector.X * sin + vector.Y * cos;
            return new vector2(rotatedX, rotatedY);
        }

        public void Scale(double xscale, double yscale)
        {
            this.X *= xscale;
            this.Y *= yscale;
        }

        public void ScaleX(double scale)
        {
            this.X *= scale;
        }

        public void ScaleY(double scale)
        {
            this.Y *= scale;
        }

        public void Set(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double Square()
        {
            return this.X * this.X + this.Y * this.Y;
        }

        /// <summary>
        /// Formats as {X,Y} using each double's default ToString, so the number format follows the
        /// current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Concat(new string[]
            {
                "{",
                this.X.ToString(),
                ",",
                this.Y.ToString(),
                "}"
            });
        }

        /// <summary>
        /// Replaces this point with its coordinates in a frame at vbase by dotting the offset with
        /// each normalized axis. For vbase (1,1), vdirx (2,0), vdiry (0,3) and this (4,5), the
        /// offset (3,4) gives X = 3 and Y = 4. The results are frame coordinates only when the axes
        /// are perpendicular; otherwise each is a separate projection.
        /// </summary>
        public void TransformToCoordinateSystem(vector2 vbase, vector2 vdirx, vector2 vdiry)
        {
            vector2 axisX = new vector2(vdirx);
            vector2 axisY = new vector2(vdiry);
            axisX.Normalize();
            axisY.Normalize();
            // The offset is taken before X is overwritten, so the Y projection still uses the
            // original point.
            vector2 offset = this - vbase;
            this.X = axisX * offset;
            this.Y = axisY * offset;
        }

        /// <summary>
        /// Protected, so subclasses can read and write the components directly without going
        /// through the X and Y setters.
        /// </summary>
        protected double _x;
        protected double _y;
    }
}
