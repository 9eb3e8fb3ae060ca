/*
 * Stores a 4x4 matrix of doubles for 3D transforms, together with a MatrixType tag that the
 * constructors set and that Inverse reads to pick a shortcut inverse. Constructors, static
 * builders (projections, rotations, scales, translations) and operators all fill the shared
 * elements array through Identity and the indexers. Builders that start from the parameterless
 * constructor stay tagged Normal unless they set Type themselves. Two layouts meet here: the axis
 * and origin constructors, TranslationInverse, operator * with a vector and Transform keep the
 * offset in row 3. Translate, Scale with a center, Rotate with a center, GetCoordSystem,
 * SetCoordSystem, SetTranslation and MatrixMultVector keep it in column 3 instead.
 */
using System;
using System.Runtime.CompilerServices;
using Sollanix.ModBIM.CivilModel.Utils.Geometry;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    /// <summary>
    /// A {4x4} matrix from the perspective of a 3 dimensional space.
    /// </summary>
    /// ctor(double, double, double, double) list => [0,0], [1,1], [2,2], [3,3]; else 0
    /// ctor(matrix4) copy constructor
    /// ctor(double, double, double, double, ..., double) 16 doubles
    /// ctor() instantiates a identity matrix.
    /// ctor(vector4, vector4, vector4) rotation matrix
    /// ctor(vector4) translation matrix
    /// ctor(vector4, vector4, vector4, vector4) rotation and translation matrix
    /// ctor(double) scale matrix
    public class matrix4
    {
        /// <summary>
        /// Backing store for all 16 entries, indexed [row, column]. The Matrix property hands out
        /// this same array, so writes through it change the matrix directly.
        /// </summary>
        double[,] elements;
        /// <summary>
        /// Selects the inverse shortcut in Inverse. Constructors that do not assign it, such as the
        /// four-double and sixteen-double ones, leave it at the enum default, Rotation, and no
        /// element write ever updates it.
        /// </summary>
        private matrix4.MatrixType matrixType;

        /// <summary>
        /// Each member except Normal names one inverse strategy in Inverse; Normal has none there
        /// and inverts to a fresh identity.
        /// </summary>
        public enum MatrixType
        {
            Rotation,
            Translation,
            Scale,
            RotationAndTranslation,
            Normal
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(double x, double y, double z, double w)
        {
            // Identity clears the off-diagonal entries before the four diagonal values go in; e.g.
            // (2, 3, 4, 1) scales X, Y and Z by 2, 3 and 4. The tag stays at its default,
            // Rotation.
            elements = new double[4, 4];
            Identity();
            elements[0, 0] = x;
            elements[1, 1] = y;
            elements[2, 2] = z;
            elements[3, 3] = w;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(matrix4 source)
        {
            // Copies entry by entry into a new array, so later writes to either matrix do not
            // affect the other; the tag is copied too. A null source throws NullReferenceException
            // at the tag read.
            elements = new double[4, 4];
            matrixType = source.matrixType;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    elements[i, j] = source[i, j];
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(double m00, double m10, double m20, double m30, double m01,
            double m11, double m21, double m31, double m02, double m12, double m22,
            double m32, double m03, double m13, double m23, double m33)
        {
            // Parameters arrive column by column (m00, m10, m20, m30 form column 0), and each rowN
            // vector regathers row N, so elements[i, j] receives mij. Only the upper 3x3 block is
            // copied; row 3 and column 3 stay as Identity left them, and the tag keeps its
            // default.
            elements = new double[4, 4];
            Identity();
            vector4 row0 = new vector4(m00, m01, m02, m03);
            vector4 row1 = new vector4(m10, m11, m12, m13);
            vector4 row2 = new vector4(m20, m21, m22, m23);
            elements[0, 0] = row0.X;
            elements[0, 1] = row0.Y;
            elements[0, 2] = row0.Z;
            elements[1, 0] = row1.X;
            elements[1, 1] = row1.Y;
            elements[1, 2] = row1.Z;
            elements[2, 0] = row2.X;
            elements[2, 1] = row2.Y;
            elements[2, 2] = row2.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4()
        {
            // Identity tagged Normal, so Inverse on it, or on any builder that starts here without
            // retagging, returns a fresh identity.
            elements = new double[4, 4];
            matrixType = MatrixType.Normal;
            Identity();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(vector4 xAxis, vector4 yAxis, vector4 zAxis)
        {
            // Each axis fills one row (xAxis in row 0, yAxis in row 1, zAxis in row 2) with only
            // its X, Y and Z read; row 3 and column 3 stay identity.
            elements = new double[4, 4];
            matrixType = MatrixType.Rotation;
            Identity();
            elements[0, 0] = xAxis.X;
            elements[0, 1] = xAxis.Y;
            elements[0, 2] = xAxis.Z;
            elements[1, 0] = yAxis.X;
            elements[1, 1] = yAxis.Y;
            elements[1, 2] = yAxis.Z;
            elements[2, 0] = zAxis.X;
            elements[2, 1] = zAxis.Y;
            elements[2, 2] = zAxis.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(vector4 origin)
        {
            // The offset goes into row 3, the layout read by Transform, operator * with a vector
            // and TranslationInverse; e.g. origin (1, 2, 3) moves point (0, 0, 0, 1) to (1, 2, 3)
            // under Transform.
            elements = new double[4, 4];
            matrixType = MatrixType.Translation;
            Identity();
            elements[3, 0] = origin.X;
            elements[3, 1] = origin.Y;
            elements[3, 2] = origin.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(vector4 xAxis, vector4 yAxis, vector4 zAxis, vector4 origin)
        {
            // Axes fill rows 0 to 2 and the origin fills row 3, as in the two constructors above;
            // column 3 is left as identity.
            elements = new double[4, 4];
            matrixType = MatrixType.RotationAndTranslation;
            Identity();
            elements[0, 0] = xAxis.X;
            elements[0, 1] = xAxis.Y;
            elements[0, 2] = xAxis.Z;
            elements[1, 0] = yAxis.X;
            elements[1, 1] = yAxis.Y;
            elements[1, 2] = yAxis.Z;
            elements[2, 0] = zAxis.X;
            elements[2, 1] = zAxis.Y;
            elements[2, 2] = zAxis.Z;
            elements[3, 0] = origin.X;
            elements[3, 1] = origin.Y;
            elements[3, 2] = origin.Z;
        }

        /// <summary>
        /// Uniform scale. ScaleInverse inverts each diagonal entry on its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4(double scale)
        {
            // Identity leaves [3, 3] at 1, so only X, Y and Z are scaled; e.g. scale 2 gives a
            // determinant of 8 from Det.
            elements = new double[4, 4];
            matrixType = MatrixType.Scale;
            Identity();
            elements[0, 0] = scale;
            elements[1, 1] = scale;
            elements[2, 2] = scale;
        }

        public double[,]
            Matrix
        {
            // Returns the live array, not a copy. The setter swaps in any array without checking
            // that it is 4x4, and neither accessor changes the tag.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return elements; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { elements = value; }
        }

        public MatrixType
            Type
        {
            // Setting the tag changes only which branch Inverse takes; no entries are checked
            // against it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return matrixType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { matrixType = value; }
        }

        public vector4 this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Out-of-range row indexes do not throw: the getter returns a freshly constructed
                // vector4 and the setter below ignores the write. The returned vector is built
                // from the entries, so changing it does not change the matrix.
                if (index > -1 && index < 4)
                {
                    return
                        new vector4(elements[index, 0], elements[index, 1], elements[index, 2], elements[index, 3]);
                }
                return new vector4();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (index > -1 && index < 4)
                {
                    // Reads the value through its own indexer, components 0 to 3, into one row.
                    elements[index, 0] = value[0];
                    elements[index, 1] = value[1];
                    elements[index, 2] = value[2];
                    elements[index, 3] = value[3];
                }
            }
        }

        // Indexer, typically get or set the double value.
        public double this[int row, int column]
        {
            // No range check here; an index outside 0 to 3 throws IndexOutOfRangeException from
            // the array.
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get { return elements[row, column]; }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set { elements[row, column] = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Frustum(double left, double right, double bottom, double top, double tnear,
            double tfar)
        {
            // Entries follow the OpenGL-style frustum, with -1 at [3, 2] and the depth offset at
            // [2, 3]; e.g. left -1, right 1, near 1 gives [0, 0] = 1 and [0, 2] = 0. Equal left
            // and right, top and bottom, or near and far divide by zero and yield infinity or NaN
            // rather than an exception. The tag stays Normal.
            matrix4 matrix = new matrix4();
            matrix[0, 0] = 2.0 * tnear / (right - left);
            matrix[0, 2] = (right + left) / (right - left);
            matrix[1, 1] = 2.0 * tnear / (top - bottom);
            matrix[1, 2] = (top + bottom) / (top - bottom);
            matrix[2, 2] = -(tfar + tnear) / (tfar - tnear);
            matrix[2, 3] = -2.0 * tfar * tnear / (tfar - tnear);
            matrix[3, 2] = -1.0;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Lookat(vector4 eye, vector4 center, vector4 up)
        {
            // zAxis points from center back to eye, xAxis is up crossed with it, and yAxis is
            // zAxis crossed with xAxis, so yAxis is perpendicular to both even when up is not
            // perpendicular to the view direction.
            vector3 zAxis = (eye - center).Normal;
            vector3 xAxis = up.CrossProduct(zAxis).Normal;
            vector3 yAxis = zAxis.CrossProduct(xAxis).Normal;
            // The axes fill rows 0 to 2 and the eye is the origin in row 3, so the frame stands at
            // the eye.
            vector4 origin = new vector4(eye.X, eye.Y, eye.Z, 1.0);
            return new matrix4(new vector4(xAxis, 0.0), new vector4(yAxis, 0.0),
                new vector4(zAxis, 0.0), origin);
        }

        // Returns a matrix that is the component multiplication of two matrices.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 MatrixCompMult(matrix4 left, matrix4 right)
        {
            // Multiplies entry by entry, and each product lands as mij for the sixteen-double
            // constructor, so only the upper 3x3 products are kept and row 3 and column 3 come out
            // as identity. E.g. two Scale(2) matrices give a diagonal of 4, 4, 4, 1.
            return new matrix4(left[0][0] * right[0][0], left[1][0] * right[1][0],
                left[2][0] * right[2][0], left[3][0] * right[3][0], left[0][1] * right[0][1],
                left[1][1] * right[1][1], left[2][1] * right[2][1], left[3][1] * right[3][1],
                left[0][2] * right[0][2], left[1][2] * right[1][2], left[2][2] * right[2][2],
                left[3][2] * right[3][2], left[0][3] * right[0][3], left[1][3] * right[1][3],
                left[2][3] * right[2][3], left[3][3] * right[3][3]);
        }

        // Returns a vector that is the multiplication of a vector and a matrix4.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 MatrixMultVector(matrix4 matrix, vector4 vector)
        {
            // Computes M·v with v as a column: result[i] is row i dotted with the vector. With
            // Translate(1, 2, 3), point (0, 0, 0, 1) becomes (1, 2, 3, 1). operator * with a
            // vector dots columns instead.
            vector4 result = new vector4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    result[i] += matrix[i][j] * vector[j];
                }
            }
            return result;
        }

        // Returns a matrix4 that is the multiplication of matrixes. The order is significant: First comes the left side and then the right;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Multiply(matrix4 left, matrix4 right)
        {
            // Standard row-by-column product: entry [i, j] is row i of left dotted with column j
            // of right. The result starts from the parameterless constructor, so it is tagged
            // Normal whatever the inputs were.
            matrix4 matrix = new matrix4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    matrix[i, j] = left[i, 0] * right[0, j] +
                                   left[i, 1] * right[1, j] +
                                   left[i, 2] * right[2, j] +
                                   left[i, 3] * right[3, j];
                }
            }
            return matrix;
        }

        // Returns a matrix4 that is the summation of two matrixes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 operator +(matrix4 left,
            matrix4 right)
        {
            return new matrix4(left[0] + right[0], left[1] + right[1],
                left[2] + right[2]);
        }

        // Returns a matrix that is the division of a matrix4 by a scalar.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 operator /(matrix4 matrix,
            double divisor)
        {
            // Divisors within GeomUtil.EPS of zero return a new identity instead of dividing;
            // otherwise the matrix is scaled by the reciprocal through operator *, e.g. divisor 4
            // becomes scale 0.25.
            if (System.Math.Abs(divisor) > GeomUtil.EPS)
            {
                double scale = 1.0 / divisor;
                return matrix * scale;
            }
            return new matrix4();
        }

        // Returns the equality comparison of two matrixes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(matrix4 left, matrix4 right)
        {
            // Two null references are equal and one null against a matrix is unequal; otherwise
            // every entry must match within GeomUtil.ZERO. The tag is not compared.
            if ((object)left == null && (object)right == null)
            {
                return true;
            }
            if ((object)left != null && (object)right != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (System.Math.Abs(left[i][j] - right[i, j]) > GeomUtil.ZERO)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        // Returns the inequality comparison of two matrixes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(matrix4 left, matrix4 right)
        {
            // Mirrors ==: a single null gives true, two nulls give false, and otherwise any entry
            // differing by more than GeomUtil.ZERO gives true.
            if ((object)left == null || (object)right == null)
            {
                return (object)left != (object)right;
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (System.Math.Abs(left[i][j] - right[i, j]) > GeomUtil.ZERO)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Returns a matrix4 that is the multiplication of a matrix by a scalar.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 operator *(matrix4 matrix,
            double scalar)
        {
            return new matrix4(matrix[0] * scalar, matrix[1] * scalar, matrix[2] * scalar,
                matrix[3] * scalar);
        }

        // Returns a matrix4 that is the multiplication of a scalar by a matrix.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 operator *(double scalar,
            matrix4 matrix)
        {
            return new matrix4(matrix[0] * scalar, matrix[1] * scalar, matrix[2] * scalar,
                matrix[3] * scalar);
        }

        // Returns a matrix4 that is the multiplication of two matrixes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 operator *(matrix4 left, matrix4 right)
        {
            // Entry [i, j] sums left[k, j] * right[i, k], which in row-major terms is row i of
            // right times column j of left, the same as Multiply(right, left). LeftMult and
            // RightMult rely on this order, and the result is tagged Normal.
            matrix4 matrix = new matrix4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    matrix[i, j] = 0.0;
                    for (int k = 0; k < 4; k++)
                    {
                        matrix[i, j] += left[k, j] * right[i, k];
                    }
                }
            }
            return matrix;
        }

        // Returns a vector that is the multiplication of a vector and a matrix.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static vector4 operator *(matrix4 matrix,
            vector4 vector)
        {
            // Treats the vector as a row: component i is the vector dotted with column i, so row 3
            // acts as the offset when W is 1. With the translation constructor on (1, 2, 3), point
            // (0, 0, 0, 1) gives (1, 2, 3, 1).
            return new vector4(
                matrix[0, 0] * vector.X + matrix[1, 0] * vector.Y +
                matrix[2, 0] * vector.Z + matrix[3, 0] * vector.W,
                matrix[0, 1] * vector.X + matrix[1, 1] * vector.Y +
                matrix[2, 1] * vector.Z + matrix[3, 1] * vector.W,
                matrix[0, 2] * vector.X + matrix[1, 2] * vector.Y +
                matrix[2, 2] * vector.Z + matrix[3, 2] * vector.W,
                matrix[0, 3] * vector.X + matrix[1, 3] * vector.Y +
                matrix[2, 3] * vector.Z + matrix[3, 3] * vector.W);
        }

        // Returns a matrix that is the subtraction of two matrixes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 operator -(matrix4 left, matrix4 right)
        {
            return new matrix4(left[0] - right[0], left[1] - right[1],
                left[2] - right[2]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Ortho(double left, double right, double bottom, double top, double tnear,
            double tfar)
        {
            // The diagonal maps each axis range onto a width of 2 and column 3 recentres it; e.g.
            // left -2, right 2 gives [0, 0] = 0.5 and [0, 3] = 0. [2, 2] uses near minus far, so
            // near 0 and far 10 give -0.2. Equal bounds divide by zero.
            matrix4 matrix = new matrix4();
            matrix[0, 0] = 2.0 / (right - left);
            matrix[1, 1] = 2.0 / (top - bottom);
            matrix[2, 2] = 2.0 / (tnear - tfar);
            matrix[3, 3] = 1.0;
            matrix[0, 3] = -(right + left) / (right - left);
            matrix[1, 3] = -(top + bottom) / (top - bottom);
            matrix[2, 3] = -(tfar + tnear) / (tfar - tnear);
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Ortho2d(double left, double right, double bottom, double top)
        {
            // With the fixed depth range -1 to 1, [2, 2] becomes 2 / (-2) = -1 and [2, 3] becomes
            // 0.
            return Ortho(left, right, bottom, top, -1.0, 1.0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Perspective(double fovy, double aspect, double tnear, double tfar)
        {
            matrix4 matrix = new matrix4();
            // fovy is in radians, as Math.Tan expects, and [1, 1] reduces to 1 / tan(fovy / 2);
            // e.g. fovy = pi/2 and aspect 2 give [1, 1] = 1 and [0, 0] = 0.5. A near plane of 0
            // gives 0 / 0, so NaN.
            double halfHeight = System.Math.Tan(fovy / 2.0) * tnear;
            double halfWidth = halfHeight * aspect;
            matrix[0, 0] = tnear / halfWidth;
            matrix[1, 1] = tnear / halfHeight;
            matrix[2, 2] = -(tfar + tnear) / (tfar - tnear);
            matrix[2, 3] = -2.0 * tfar * tnear / (tfar - tnear);
            matrix[3, 2] = -1.0;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Rotate(double radians, double x, double y, double z)
        {
            // The tag is set before Identity, which resets only entries. The formula builds a pure
            // rotation only when (x, y, z) has unit length; the axis is not normalized here.
            // Example: pi/2 about (0, 0, 1) gives row 0 = (0, 1, 0, 0) and row 1 = (-1, 0, 0, 0)
            // up to rounding, matching RotateZ(pi/2).
            matrix4 matrix = new matrix4();
            matrix.Type = MatrixType.Rotation;
            matrix.Identity();
            double xx = x * x;
            double yy = y * y;
            double zz = z * z;
            double cos = System.Math.Cos(radians);
            double sin = System.Math.Sin(radians);
            double oneMinusCos = 1.0 - cos;
            matrix[0] = new vector4(xx * oneMinusCos + cos, y * x * oneMinusCos + z * sin,
                x * z * oneMinusCos - y * sin, 0.0);
            matrix[1] = new vector4(x * y * oneMinusCos - z * sin, yy * oneMinusCos + cos,
                y * z * oneMinusCos + x * sin, 0.0);
            matrix[2] = new vector4(x * z * oneMinusCos + y * sin,
                y * z * oneMinusCos - x * sin, zz * oneMinusCos + cos, 0.0);
            matrix[3] = new vector4(0.0, 0.0, 0.0, 1.0);
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Rotate(double radians, vector3 axis)
        {
            // Reads the axis by index 0 to 2 and passes its length on unchanged, so the
            // unit-length requirement of the overload above still applies.
            return Rotate(radians, axis[0], axis[1], axis[2]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Rotate(double radians, vector3 axis, point3 center)
        {
            // Column 3 becomes c - R·c, with R·c taken from the rows of the upper 3x3, so the
            // center maps to itself under column-vector multiplication such as MatrixMultVector.
            // E.g. pi about z with center (1, 0, 0) gives column 3 = (2, 0, 0) up to rounding. The
            // tag stays Rotation.
            matrix4 matrix = Rotate(radians, axis);
            matrix[0, 3] = matrix[0][0] * -center.X + matrix[0][1] * -center.Y +
                           matrix[0][2] * -center.Z;
            matrix[1, 3] = matrix[1][0] * -center.X + matrix[1][1] * -center.Y +
                           matrix[1][2] * -center.Z;
            matrix[2, 3] = matrix[2][0] * -center.X + matrix[2][1] * -center.Y +
                           matrix[2][2] * -center.Z;
            matrix[0, 3] += center.X;
            matrix[1, 3] += center.Y;
            matrix[2, 3] += center.Z;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 RotateX(double angle)
        {
            // Tag set before Identity; writes go straight into the backing array. [1, 2] = sin and
            // [2, 1] = -sin is the same sign layout Rotate produces for axis (1, 0, 0).
            matrix4 matrix = new matrix4();
            matrix.Type = MatrixType.Rotation;
            matrix.Identity();
            double sin = System.Math.Sin(angle);
            double cos = System.Math.Cos(angle);
            matrix.Matrix[1, 1] = cos;
            matrix.Matrix[1, 2] = sin;
            matrix.Matrix[2, 1] = -sin;
            matrix.Matrix[2, 2] = cos;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 RotateY(double angle)
        {
            // For axis (0, 1, 0) Rotate puts -sin at [0, 2] and sin at [2, 0], matching the
            // entries here.
            matrix4 matrix = new matrix4();
            matrix.Type = MatrixType.Rotation;
            matrix.Identity();
            double sin = System.Math.Sin(angle);
            double cos = System.Math.Cos(angle);
            matrix.Matrix[0, 0] = cos;
            matrix.Matrix[0, 2] = -sin;
            matrix.Matrix[2, 0] = sin;
            matrix.Matrix[2, 2] = cos;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 RotateZ(double angle)
        {
            // E.g. angle pi/2 gives [0, 1] = 1 and [1, 0] = -1 up to rounding, the same as Rotate
            // about (0, 0, 1).
            matrix4 matrix = new matrix4();
            matrix.Type = MatrixType.Rotation;
            matrix.Identity();
            double sin = System.Math.Sin(angle);
            double cos = System.Math.Cos(angle);
            matrix.Matrix[0, 0] = cos;
            matrix.Matrix[0, 1] = sin;
            matrix.Matrix[1, 0] = -sin;
            matrix.Matrix[1, 1] = cos;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Scale(double x, double y, double z)
        {
            // Object initializer on the parameterless constructor: only the diagonal is set and
            // the tag stays Normal, so Inverse on the result takes the Normal branch.
            return new matrix4
            {
                [0, 0] = x,
                [1, 1] = y,
                [2, 2] = z
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Scale(vector3 factors)
        {
            // Unlike Scale(x, y, z), this tags the result as Scale, so Inverse will use
            // ScaleInverse, which inverts each diagonal entry.
            matrix4 matrix = new matrix4();
            // Writing the field directly has the same effect as setting Type; Identity afterwards
            // leaves it alone.
            matrix.matrixType = MatrixType.Scale;
            matrix.Identity();
            matrix[0, 0] = factors.X;
            matrix[1, 1] = factors.Y;
            matrix[2, 2] = factors.Z;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Scale(double scale, point3 center)
        {
            // Column 3 holds (1 - scale) times the center so the center stays fixed under
            // column-vector multiplication: scale 2 about (1, 1, 1) gives column 3 = (-1, -1, -1),
            // and 2·1 - 1 = 1. The explicit zero writes repeat what the constructor already set;
            // the tag stays Normal.
            matrix4 matrix = new matrix4();
            matrix[2, 2] = scale;
            matrix[0, 0] = scale;
            matrix[1, 1] = scale;
            matrix[0, 3] = (1.0 - scale) * center.X;
            matrix[1, 3] = (1.0 - scale) * center.Y;
            matrix[2, 3] = (1.0 - scale) * center.Z;
            matrix[0, 2] = 0.0;
            matrix[0, 1] = 0.0;
            matrix[1, 2] = 0.0;
            matrix[1, 0] = 0.0;
            matrix[2, 1] = 0.0;
            matrix[2, 0] = 0.0;
            matrix[3, 2] = 0.0;
            matrix[3, 1] = 0.0;
            matrix[3, 0] = 0.0;
            matrix[3, 3] = 1.0;
            return matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Translate(double x, double y, double z)
        {
            // The offset goes into column 3, the layout MatrixMultVector applies, not row 3 as in
            // the translation constructor; the tag stays Normal.
            return new matrix4
            {
                [0, 3] = x,
                [1, 3] = y,
                [2, 3] = z
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Translate(vector3 offset)
        {
            // Passes the X, Y and Z of the offset to the three-double overload.
            return Translate(offset.X, offset.Y, offset.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static matrix4 Transpose(matrix4 matrix)
        {
            // Argument order follows the 16-double constructor, which transposes the upper 3x3
            // block. Row 3 and column 3 are set afterwards.
            matrix4 result = new matrix4(matrix[0][0], matrix[0][1], matrix[0][2], matrix[0][3], matrix[1][0],
                matrix[1][1], matrix[1][2], matrix[1][3], matrix[2][0], matrix[2][1], matrix[2][2],
                matrix[2][3], matrix[3][0], matrix[3][1], matrix[3][2], matrix[3][3]);
            // The result keeps the sixteen-double constructor's default tag, Rotation, whatever
            // the source's tag was.
            result[0, 3] = matrix[3, 0];
            result[1, 3] = matrix[3, 1];
            result[2, 3] = matrix[3, 2];
            result[3, 0] = matrix[0, 3];
            result[3, 1] = matrix[1, 3];
            result[3, 2] = matrix[2, 3];
            result[3, 3] = matrix[3, 3];
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Det()
        {
            // Determinant of the upper 3x3 block only, by cofactor expansion along row 0; the
            // cofactor signs are folded into minor1's operand order. Row 3 and column 3 play no
            // part, so a pure translation has determinant 1 and Scale(2) gives 8.
            double minor0 = this[1][1] * this[2][2] - this[1][2] * this[2][1];
            double minor1 = this[1][2] * this[2][0] - this[1][0] * this[2][2];
            double minor2 = this[1][0] * this[2][1] - this[1][1] * this[2][0];
            return this[0][0] * minor0 + this[0][1] * minor1 + this[0][2] * minor2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object value)
        {
            // A non-matrix argument becomes null through as, and == then returns false because
            // this is never null.
            return this == (value as matrix4);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetCoordSystem(ref point3 origin, ref vector3 xAxis, ref vector3 yAxis, ref vector3 zAxis)
        {
            // Axes are read from columns 0 to 2 and the origin from column 3, the layout
            // SetCoordSystem writes; the ref arguments are filled field by field.
            xAxis.X = this[0][0];
            xAxis.Y = this[1][0];
            xAxis.Z = this[2][0];
            yAxis.X = this[0][1];
            yAxis.Y = this[1][1];
            yAxis.Z = this[2][1];
            zAxis.X = this[0][2];
            zAxis.Y = this[1][2];
            zAxis.Z = this[2][2];
            origin.X = this[0][3];
            origin.Y = this[1][3];
            origin.Z = this[2][3];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Identity()
        {
            // Resets every entry but leaves the tag as it was, so callers that need a particular
            // tag set it separately, as the Rotate builders do.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    elements[i, j] = 0.0;
                }
            }
            elements[0, 0] = 1.0;
            elements[1, 1] = 1.0;
            elements[2, 2] = 1.0;
            elements[3, 3] = 1.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4 Inverse()
        {
            // Picks the inverse from the tag alone; entries are not examined. Null comes back only
            // for a tag value outside the five enum members, which the Type setter accepts through
            // a cast.
            switch (matrixType)
            {
                case MatrixType.Rotation:
                    return RotationInverse();
                case MatrixType.Translation:
                    return TranslationInverse();
                case MatrixType.Scale:
                    return ScaleInverse();
                case MatrixType.RotationAndTranslation:
                    // With axes in rows and the offset in row 3, a point maps as p·R + t, so its
                    // inverse subtracts t and then applies the transposed axes, which is
                    // Multiply(inverse translation, inverse rotation) in row-major order. E.g.
                    // identity axes with origin (1, 2, 3) invert to row 3 = (-1, -2, -3). Multiply
                    // tags the result Normal.
                    return Multiply(TranslationInverse(), RotationInverse());
                case MatrixType.Normal:
                    // Normal carries no shortcut, so a fresh identity comes back whatever the
                    // entries hold.
                    return new matrix4();
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqualTo(matrix4 other, double tolerance)
        {
            // Uses a caller-given tolerance instead of GeomUtil.ZERO and ignores the tag; a null
            // other throws NullReferenceException on the first entry read.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (System.Math.Abs(this[i][j] - other[i, j]) > tolerance)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4 LeftMult(matrix4 other)
        {
            // Through operator *, the result equals Multiply(other, this) in row-major terms.
            return this * other;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4 RightMult(matrix4 other)
        {
            // Through operator *, the result equals Multiply(this, other) in row-major terms.
            return other * this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4 RotationInverse()
        {
            // Transposes the upper 3x3 block into the axis constructor, which inverts it only when
            // the axes are orthonormal. The result is tagged Rotation, with row 3 and column 3 as
            // identity, so any offset is dropped.
            return new matrix4(new vector4(this[0, 0], this[1, 0], this[2, 0]),
                new vector4(this[0, 1], this[1, 1], this[2, 1]), new vector4(this[0, 2], this[1, 2], this[2, 2]));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Scale()
        {
            // Each value is the length of one column of the upper 3x3; the largest is returned,
            // with Z winning ties. E.g. Scale(2, 3, 4) gives 4.
            double scaleX = System.Math.Sqrt(this[0][0] * this[0][0] + this[1][0] * this[1][0] + this[2][0] * this[2][0]);
            double scaleY = System.Math.Sqrt(this[0][1] * this[0][1] + this[1][1] * this[1][1] + this[2][1] * this[2][1]);
            double scaleZ = System.Math.Sqrt(this[0][2] * this[0][2] + this[1][2] * this[1][2] + this[2][2] * this[2][2]);
            scaleX = ((scaleX > scaleY) ? scaleX : scaleY);
            if (scaleX <= scaleZ)
            {
                return scaleZ;
            }
            return scaleX;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4 ScaleInverse()
        {
            // Uses the reciprocal of each diagonal entry. A zero entry yields infinity, not an exception.
            matrix4 inverse = new matrix4(1.0 / elements[0, 0]);
            // The double constructor wrote the first reciprocal to all three diagonal entries, and
            // these two lines overwrite Y and Z. E.g. diagonal (2, 4, 5) gives (0.5, 0.25, 0.2)
            // tagged Scale; off-diagonal entries and column 3 are not carried over.
            inverse[1, 1] = 1.0 / elements[1, 1];
            inverse[2, 2] = 1.0 / elements[2, 2];
            return inverse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCoordSystem(point3 origin, vector3 xAxis, vector3 yAxis, vector3 zAxis)
        {
            // Axes go into columns 0 to 2 and the origin into column 3, and the bottom row becomes
            // (0, 0, 0, 1); the tag is not changed.
            this[0, 0] = xAxis.X;
            this[1, 0] = xAxis.Y;
            this[2, 0] = xAxis.Z;
            this[0, 1] = yAxis.X;
            this[1, 1] = yAxis.Y;
            this[2, 1] = yAxis.Z;
            this[0, 2] = zAxis.X;
            this[1, 2] = zAxis.Y;
            this[2, 2] = zAxis.Z;
            this[0, 3] = origin.X;
            this[1, 3] = origin.Y;
            this[2, 3] = origin.Z;
            this[3, 0] = 0.0;
            this[3, 1] = 0.0;
            this[3, 2] = 0.0;
            this[3, 3] = 1.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTranslation(vector3 translation)
        {
            // Overwrites all 16 entries, so any rotation or scale already in the matrix is lost
            // and the result is identity with the translation in column 3. The tag is left as it
            // was.
            this[0, 3] = translation.X;
            this[1, 3] = translation.Y;
            this[2, 3] = translation.Z;
            this[3, 3] = 1.0;
            this[2, 2] = 1.0;
            this[1, 1] = 1.0;
            this[0, 0] = 1.0;
            this[0, 2] = 0.0;
            this[0, 1] = 0.0;
            this[1, 2] = 0.0;
            this[1, 0] = 0.0;
            this[2, 1] = 0.0;
            this[2, 0] = 0.0;
            this[3, 2] = 0.0;
            this[3, 1] = 0.0;
            this[3, 0] = 0.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Swap(int row1, int row2, matrix4 matrix)
        {
            // Swaps two rows of the argument, not of this instance; equal rows leave it unchanged
            // and an index outside 0 to 3 throws IndexOutOfRangeException.
            for (int i = 0; i < 4; i++)
            {
                double temp = matrix[row1, i];
                matrix[row1, i] = matrix[row2, i];
                matrix[row2, i] = temp;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Lists the entries column by column, column 0 first from row 0 to row 3, as 16
            // comma-separated values in brackets; the numbers use the current culture's format.
            return string.Concat(new object[]
            {
                "[",
                this[0][0].ToString(),
                ", ",
                this[1][0].ToString(),
                ", ",
                this[2][0].ToString(),
                ", ",
                this[3][0],
                ", ",
                this[0][1].ToString(),
                ", ",
                this[1][1].ToString(),
                ", ",
                this[2][1].ToString(),
                ", ",
                this[3][1],
                ", ",
                this[0][2].ToString(),
                ", ",
                this[1][2].ToString(),
                ", ",
                this[2][2].ToString(),
                ", ",
                this[3][2],
                ", ",
                this[0][3].ToString(),
                ", ",
                this[1][3].ToString(),
                ", ",
                this[2][3].ToString(),
                ", ",
                this[3][3],
                "]"
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vector4 Transform(vector4 point)
        {
            // Gives the same X, Y and Z sums as operator * with a vector, with the point as a row
            // and row 3 added in proportion to W; the fourth component is left to the three-value
            // vector4 constructor. With W = 0, row 3 has no effect, so directions are only
            // rotated.
            return new vector4(
                point.X * this[0, 0] + point.Y * this[1, 0] + point.Z * this[2, 0] +
                point.W * this[3, 0],
                point.X * this[0, 1] + point.Y * this[1, 1] + point.Z * this[2, 1] +
                point.W * this[3, 1],
                point.X * this[0, 2] + point.Y * this[1, 2] + point.Z * this[2, 2] +
                point.W * this[3, 2]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public matrix4 TranslationInverse()
        {
            // Negates row 3 into the translation constructor, so the result is tagged Translation;
            // offsets stored in column 3 are not read. E.g. origin (1, 2, 3) inverts to (-1, -2,
            // -3).
            return new matrix4(new vector4(-this[3, 0], -this[3, 1], -this[3, 2]));
        }
    }
}
