/*
 * Represents a 3×3 matrix of doubles stored as three vector3 columns, with constructors, element
 * access, arithmetic operators, transpose, in-place inverse and a few tests. Entries are addressed
 * column first, so this[c][r] and this[c, r] read row r of column c. The nine-argument constructor
 * and ToString instead take and print entries row by row. Division and inversion check near-zero
 * values against GeomUtil tolerances instead of throwing.
 */
using System;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	public class matrix3
	{
		public matrix3()
		{
			this.columns = new vector3[3];
		}
		/// <summary>
		/// Sets only the three diagonal entries to value; the off-diagonal components keep their
		/// default vector3 values.
		/// </summary>
		public matrix3(double value)
		{
			this.columns = new vector3[3];
			this.columns[0].X = value;
			this.columns[1].Y = value;
			this.columns[2].Z = value;
		}
		public matrix3(vector3 column0, vector3 column1, vector3 column2)
		{
			this.columns = new vector3[3];
			this.columns[0] = column0;
			this.columns[1] = column1;
			this.columns[2] = column2;
		}
		/// <summary>
		/// Arguments are row-major, where mRC is row R and column C, and are regrouped into
		/// columns, so m01 lands in column 1 at component 0.
		/// </summary>
		public matrix3(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
		{
			this.columns = new vector3[3];
			this.columns[0] = new vector3(m00, m10, m20);
			this.columns[1] = new vector3(m01, m11, m21);
			this.columns[2] = new vector3(m02, m12, m22);
		}
		public matrix3(matrix3 other)
		{
			this.columns = new vector3[3];
			this.columns[0] = other[0];
			this.columns[1] = other[1];
			this.columns[2] = other[2];
		}
		/// <summary>
		/// Out-of-range indices are tolerated: reads return default(vector3) and writes are
		/// silently ignored.
		/// </summary>
		public vector3 this[int index]
		{
			get
			{
				vector3 result;
				if (index > -1 && index < 3)
				{
					result = this.columns[index];
				}
				else
				{
					result = default(vector3);
				}
				return result;
			}
			set
			{
				if (index > -1 && index < 3)
				{
					this.columns[index] = value;
				}
			}
		}
		/// <summary>
		/// Unlike the single-index form, there is no range check, so an out-of-range first index
		/// throws from the array access.
		/// </summary>
		public double this[int index, int column]
		{
			get
			{
				return this.columns[index][column];
			}
			set
			{
				this.columns[index][column] = value;
			}
		}
		/// <summary>
		/// Element-wise product, not a matrix product: each entry is left[c][r] * right[c][r].
		/// </summary>
		public static matrix3 MatrixCompMult(matrix3 left, matrix3 right)
		{
			return new matrix3(left[0][0] * right[0][0], left[1][0] * right[1][0], left[2][0] * right[2][0], left[0][1] * right[0][1], left[1][1] * right[1][1], left[2][1] * right[2][1], left[0][2] * right[0][2], left[1][2] * right[1][2], left[2][2] * right[2][2]);
		}
		public static matrix3 operator +(matrix3 left, matrix3 right)
		{
			return new matrix3(left[0] + right[0], left[1] + right[1], left[2] + right[2]);
		}
		/// <summary>
		/// A divisor within GeomUtil.EPS of zero yields a freshly constructed matrix3 instead of
		/// infinities or an exception. Otherwise the matrix is multiplied by the reciprocal.
		/// </summary>
		public static matrix3 operator /(matrix3 matrix, double divisor)
		{
			matrix3 result;
			if (Math.Abs(divisor) > GeomUtil.EPS)
			{
				double inverse = 1.0 / divisor;
				result = matrix * inverse;
			}
			else
			{
				result = new matrix3();
			}
			return result;
		}
		public static matrix3 operator *(matrix3 matrix, double scalar)
		{
			return new matrix3(matrix[0] * scalar, matrix[1] * scalar, matrix[2] * scalar);
		}
		public static matrix3 operator *(double scalar, matrix3 matrix)
		{
			return new matrix3(matrix[0] * scalar, matrix[1] * scalar, matrix[2] * scalar);
		}
		/// <summary>
		/// Standard product left·right: the entry at column i, row j sums row j of left times
		/// column i of right, accumulated into result over k.
		/// </summary>
		public static matrix3 operator *(matrix3 left, matrix3 right)
		{
			matrix3 result = new matrix3();
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					for (int k = 0; k < 3; k++)
					{
						result[i, j] = result[i, j] + left[k][j] * right[i][k];
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Row j of the result is row j of the matrix dotted with the vector, that is, the columns
		/// weighted by X, Y and Z.
		/// </summary>
		public static vector3 operator *(matrix3 matrix, vector3 vector)
		{
			return new vector3(matrix[0][0] * vector.X + matrix[1][0] * vector.Y + matrix[2][0] * vector.Z, matrix[0][1] * vector.X + matrix[1][1] * vector.Y + matrix[2][1] * vector.Z, matrix[0][2] * vector.X + matrix[1][2] * vector.Y + matrix[2][2] * vector.Z);
		}
		public static matrix3 operator -(matrix3 left, matrix3 right)
		{
			return new matrix3(left[0] - right[0], left[1] - right[1], left[2] - right[2]);
		}
		/// <summary>
		/// Passing stored column c as constructor row c swaps rows and columns.
		/// </summary>
		public static matrix3 Transpose(matrix3 matrix)
		{
			return new matrix3(matrix[0][0], matrix[0][1], matrix[0][2], matrix[1][0], matrix[1][1], matrix[1][2], matrix[2][0], matrix[2][1], matrix[2][2]);
		}
		/// <summary>
		/// Works in place and overwrites all nine entries.
		/// </summary>
		public void Identity()
		{
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					this[i, j] = 0.0;
				}
			}
			this[0, 0] = 1.0;
			this[1, 1] = 1.0;
			this[2, 2] = 1.0;
		}
		/// <summary>
		/// Inverts in place via the adjugate. Cofactors go into a temporary, the determinant is
		/// expanded along stored column 0 reusing them, and each cofactor is then divided by that
		/// determinant.
		/// </summary>
		public void Invert()
		{
			matrix3 matrix = new matrix3();
			matrix[0, 0] = this[1][1] * this[2][2] - this[1][2] * this[2][1];
			matrix[0, 1] = this[0][2] * this[2][1] - this[0][1] * this[2][2];
			matrix[0, 2] = this[0][1] * this[1][2] - this[0][2] * this[1][1];
			matrix[1, 0] = this[1][2] * this[2][0] - this[1][0] * this[2][2];
			matrix[1, 1] = this[0][0] * this[2][2] - this[0][2] * this[2][0];
			matrix[1, 2] = this[0][2] * this[1][0] - this[0][0] * this[1][2];
			matrix[2, 0] = this[1][0] * this[2][1] - this[1][1] * this[2][0];
			matrix[2, 1] = this[0][1] * this[2][0] - this[0][0] * this[2][1];
			matrix[2, 2] = this[0][0] * this[1][1] - this[0][1] * this[1][0];
			double determinant = this[0][0] * matrix[0][0] + this[0][1] * matrix[1][0] + this[0][2] * matrix[2][0];
			// This singular test uses GeomUtil.ZERO, not the EPS used by division, and a singular
			// matrix is zeroed rather than left unchanged.
			bool isSingular = Math.Abs(determinant) <= GeomUtil.ZERO;
			if (isSingular)
			{
				this.Zero();
			}
			else
			{
				double inverseDeterminant = 1.0 / determinant;
				this[0, 0] = matrix[0][0] * inverseDeterminant;
				this[0, 1] = matrix[0][1] * inverseDeterminant;
				this[0, 2] = matrix[0][2] * inverseDeterminant;
				this[1, 0] = matrix[1][0] * inverseDeterminant;
				this[1, 1] = matrix[1][1] * inverseDeterminant;
				this[1, 2] = matrix[1][2] * inverseDeterminant;
				this[2, 0] = matrix[2][0] * inverseDeterminant;
				this[2, 1] = matrix[2][1] * inverseDeterminant;
				this[2, 2] = matrix[2][2] * inverseDeterminant;
			}
		}
		public bool IsZero()
		{
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					// Returns true only when all nine entries are within GeomUtil.EPS of zero.
					bool isNonZero = Math.Abs(this.columns[i][j]) > GeomUtil.EPS;
					if (isNonZero)
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Takes the length of the first two entries of row 0 and of row 1 and returns the larger,
		/// with ties giving row 1's length; the third row and column are ignored. For example, rows
		/// (3,4,·) and (0,2,·) give 5 and 2, so the result is 5.
		/// </summary>
		public double Scale()
		{
			double scaleX = Math.Sqrt(this[0][0] * this[0][0] + this[1][0] * this[1][0]);
			double scaleY = Math.Sqrt(this[0][1] * this[0][1] + this[1][1] * this[1][1]);
			double result;
			if (scaleX > scaleY)
			{
				result = scaleX;
			}
			else
			{
				result = scaleY;
			}
			return result;
		}
		/// <summary>
		/// Prints the matrix row by row, each row in angle brackets, in the same order as the
		/// nine-argument constructor.
		/// </summary>
		public override string ToString()
		{
			return "[<" + this.columns[0][0].ToString() + "," + this.columns[1][0].ToString() + "," + this.columns[2][0].ToString() + ">, <" + this.columns[0][1].ToString() + "," + this.columns[1][1].ToString() + "," + this.columns[2][1].ToString() + ">, <" + this.columns[0][2].ToString() + "," + this.columns[1][2].ToString() + "," + this.columns[2][2].ToString() + ">]";
		}
		public void Zero()
		{
			this[0, 0] = 0.0;
			this[0, 1] = 0.0;
			this[0, 2] = 0.0;
			this[1, 0] = 0.0;
			this[1, 1] = 0.0;
			this[1, 2] = 0.0;
			this[2, 0] = 0.0;
			this[2, 1] = 0.0;
			this[2, 2] = 0.0;
		}

		/// <summary>
		/// Column-major storage of exactly three vectors, allocated by every constructor.
		/// </summary>
		private vector3[] columns;
	}
}
