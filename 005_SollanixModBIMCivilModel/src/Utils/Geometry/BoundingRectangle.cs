/*
 * Describes a rectangle in a local frame: an origin with two axis vectors and a min and max extent
 * along each axis. Width, height, area and the two corner points are computed from these values. A
 * rectangle built without extents stays invalid and reports zero size.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	internal class BoundingRectangle
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoundingRectangle()
		{
			this.origin = new point2();
			this.xAxis = new vector2();
			this.yAxis = new vector2();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoundingRectangle(point2 origin, vector2 xAxis, vector2 yAxis, double minX, double maxX, double minY, double maxY)
		{
			this.origin = new point2();
			this.xAxis = new vector2();
			this.yAxis = new vector2();
			this.origin = origin;
			this.xAxis = xAxis;
			this.yAxis = yAxis;
			this.minX = minX;
			this.maxX = maxX;
			this.minY = minY;
			this.maxY = maxY;
			this.isValid = true;
		}

		/// <summary>
		/// Stores the same data with the axes and their ranges exchanged: the given yAxis becomes
		/// xAxis and minY/maxY become minX/maxX. The bool's value is never read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoundingRectangle(point2 origin, vector2 xAxis, vector2 yAxis, double minX, double maxX, double minY, double maxY, bool swapAxes)
		{
			this.origin = new point2();
			this.xAxis = new vector2();
			this.yAxis = new vector2();
			this.origin = origin;
			this.xAxis = yAxis;
			this.yAxis = xAxis;
			this.minX = minY;
			this.maxX = maxY;
			this.minY = minX;
			this.maxY = maxX;
			this.isValid = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double Width()
		{
			if (!this.isValid)
			{
				return 0.0;
			}
			// A non-negative minX is measured from the origin, so the width is just maxX. For
			// example, minX 1 and maxX 3 give 3, while minX -2 and maxX 3 give 5.
			if (this.minX >= 0.0)
			{
				return this.maxX;
			}
			return this.maxX - this.minX;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double Height()
		{
			if (!this.isValid)
			{
				return 0.0;
			}
			// Uses the same rule as Width, applied to the y range.
			if (this.minY >= 0.0)
			{
				return this.maxY;
			}
			return this.maxY - this.minY;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double Area()
		{
			if (!this.isValid)
			{
				return 0.0;
			}
			return this.Width() * this.Height();
		}

		/// <summary>
		/// Moves the origin along an axis only when that axis's minimum is negative, matching how
		/// Width and Height measure. Unlike them, it does not check isValid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public point2 MinCorner()
		{
			point2 result;
			if (this.minX >= 0.0)
			{
				if (this.minY >= 0.0)
				{
					result = this.origin;
				}
				else
				{
					result = this.origin + this.yAxis * this.minY;
				}
			}
			else
			{
				if (this.minY >= 0.0)
				{
					result = this.origin + this.xAxis * this.minX;
				}
				else
				{
					result = this.origin + this.xAxis * this.minX + this.yAxis * this.minY;
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public point2 MaxCorner()
		{
			return this.origin + this.xAxis * this.maxX + this.yAxis * this.maxY;
		}

		public point2 origin;

		public vector2 xAxis;

		public vector2 yAxis;

		public double minX;

		public double maxX;

		public double minY;

		public double maxY;

		/// <summary>
		/// Stays false only when the parameterless constructor is used; both other constructors set
		/// it to true.
		/// </summary>
		public bool isValid;
	}
}
