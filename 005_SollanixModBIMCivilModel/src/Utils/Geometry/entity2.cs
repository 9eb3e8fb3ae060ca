/*
 * Defines the base for 2D geometry types. Its virtual point queries return null and its
 * intersection and on-curve tests return false, until a subclass such as circle2 overrides them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	public class entity2
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public entity2()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual point2 EndPoint()
		{
			return null;
		}

		/// <summary>
		/// circle2's override only calls this method, so intersecting a circle with any entity
		/// reports false and leaves points unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool Intersect(entity2 other, ref List<point2> points, GeomTol tolerance)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool IsOn(point2 point, double tolerance)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual point2 MidPoint()
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual point2 StartPoint()
		{
			return null;
		}
	}
}
