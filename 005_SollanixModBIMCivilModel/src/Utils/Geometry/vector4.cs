using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    /// <summary>
    /// Adds a fourth component W. Only the +, -, *, / operators and Set take W into account;
    /// inherited members such as Length, Normalize and == use X, Y and Z alone.
    /// </summary>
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
			_w = 1.0;
			// Despite _w being set to 1 above, this chain resets W to 0, so a default vector4 is
			// (0,0,0,0).
			_x = (_y = (_z = (W = 0.0)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(double double_1, double double_2, double double_3)
			: base(double_1, double_2, double_3)
		{
			// A vector4 built from three values or from a vector3 has W = 1, which differs from
			// the default constructor.
			_w = 1.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(double double_1, double double_2, double double_3, double double_4)
			: base(double_1, double_2, double_3)
		{
			_w = 1.0;
			// The explicit W replaces the default of 1 set just before.
			W = double_4;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(vector3 vector3_0)
			: base(vector3_0)
		{
			_w = 1.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vector4(vector3 vector3_0, double double_1)
			: base(vector3_0)
		{
			_w = 1.0;
			W = double_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator +(vector4 vector4_0, vector4 vector4_1)
		{
			return new vector4(vector4_0.X + vector4_1.X, vector4_0.Y + vector4_1.Y, vector4_0.Double_2 + vector4_1.Double_2, vector4_0.W + vector4_1.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator /(vector4 vector4_0, double factor)
		{
			return new vector4(vector4_0.X / factor, vector4_0.Y / factor, vector4_0.Double_2 / factor, vector4_0.W / factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator *(vector4 vector4_0, double factor)
		{
			return new vector4(vector4_0.X * factor, vector4_0.Y * factor, vector4_0.Double_2 * factor, vector4_0.W * factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator *(double factor, vector4 vector4_0)
		{
			return new vector4(vector4_0.X * factor, vector4_0.Y * factor, vector4_0.Double_2 * factor, vector4_0.W * factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double operator *(vector4 vector4_0, vector4 vector4_1)
		{
			// Four-component dot product, W included; this is not the same as the inherited 3D dot
			// product.
			return vector4_0.X * vector4_1.X + vector4_0.Y * vector4_1.Y + vector4_0.Double_2 * vector4_1.Double_2 + vector4_0.W * vector4_1.W;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator -(vector4 vector4_0, vector4 vector4_1)
		{
			return new vector4(vector4_0.X - vector4_1.X, vector4_0.Y - vector4_1.Y, vector4_0.Double_2 - vector4_1.Double_2, vector4_0.W - vector4_1.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vector4 operator -(vector4 vector4_0)
		{
			return new vector4(-vector4_0.X, -vector4_0.Y, -vector4_0.Double_2, -vector4_0.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(double double_1, double double_2, double double_3, double double_4)
		{
			X = double_1;
			Y = double_2;
			Double_2 = double_3;
			W = double_4;
		}
	}
}
