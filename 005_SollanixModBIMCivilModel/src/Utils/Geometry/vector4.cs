/*
 * Extends vector3 with a fourth component W. Its own operators carry W through addition,
 * subtraction, scaling, negation and the dot product, while members inherited from vector3,
 * including Length, Normalize, == and IsEqualTo, read only X, Y and Z.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class vector4 : vector3
    {
		private double _w;

		public double W
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _w;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_w = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4()
		{
			// Despite the first assignment, the chained line also sets W to 0, so a default
			// vector4 is (0,0,0,0), while the three-argument and vector3-source constructors leave
			// W at 1.
			_w = 1.0;
			_x = (_y = (_z = (W = 0.0)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(double x, double y, double z)
			: base(x, y, z)
		{
			_w = 1.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(double x, double y, double z, double w)
			: base(x, y, z)
		{
			_w = 1.0;
			// The 1.0 default is overwritten at once by the given w.
			W = w;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(vector3 source)
			: base(source)
		{
			// The vector3 source supplies X, Y and Z, and W starts at 1.
			_w = 1.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(vector3 source, double w)
			: base(source)
		{
			_w = 1.0;
			W = w;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator +(vector4 left, vector4 right)
		{
			return new vector4(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator /(vector4 vector, double factor)
		{
			return new vector4(vector.X / factor, vector.Y / factor, vector.Z / factor, vector.W / factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator *(vector4 vector, double factor)
		{
			return new vector4(vector.X * factor, vector.Y * factor, vector.Z * factor, vector.W * factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator *(double factor, vector4 vector)
		{
			return new vector4(vector.X * factor, vector.Y * factor, vector.Z * factor, vector.W * factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double operator *(vector4 left, vector4 right)
		{
			// A four-term dot product that includes W: (1,0,0,1) with itself gives 2, while the
			// same values typed as vector3 give 1.
			return left.X * right.X + left.Y * right.Y + left.Z * right.Z + left.W * right.W;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator -(vector4 left, vector4 right)
		{
			return new vector4(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator -(vector4 vector)
		{
			return new vector4(-vector.X, -vector.Y, -vector.Z, -vector.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(double x, double y, double z, double w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}
}
