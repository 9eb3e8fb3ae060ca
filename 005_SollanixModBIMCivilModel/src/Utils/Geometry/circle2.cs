/*
 * Models a 2D circle as a center point and a radius, and derives size, a reference point at angle
 * zero, distances and intersections from those two fields. Line queries share FindIntersectNum,
 * which returns up to two parameters measured from the line's midpoint along its direction.
 * IntersectWith turns these parameters into points, and DistanceTo tests them against half of a
 * segment's length. Circle-to-circle queries compare the squared center distance with the squared
 * radius sum and difference. Transform-style methods work on a Clone() and change the clone's
 * center, and also its radius where they scale.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	public class circle2 : entity2
	{
		public double Area
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return radius * radius * Math.PI;
			}
		}

		public point2 center
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._center;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._center = value;
			}
		}

		/// <summary>
		/// Both the start point and the end point are the point at angle zero (center plus radius
		/// along +X), so the closed curve begins and ends there.
		/// </summary>
		public point2 endpoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._center + new vector2(1.0, 0.0) * this._radius;
			}
		}

		public double Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._radius * GeomUtil.TWO_PI;
			}
		}

		/// <summary>
		/// Returns the point opposite the start (center minus radius along +X), which lies halfway
		/// around the circle.
		/// </summary>
		public point2 midpoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._center - new vector2(1.0, 0.0) * this._radius;
			}
		}

		public double radius
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._radius;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._radius = value;
			}
		}

		public point2 startpoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._center + new vector2(1.0, 0.0) * this._radius;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(circle2 left, circle2 right)
		{
			// Two nulls are equal and a single null is not. Otherwise the centers and the radii
			// must each agree within a fixed tolerance.
			return ((object)left == null && (object)right == null) || ((object)left != null && (object)right != null && left.center.IsEqualTo(right.center, 9.9999997473787516E-05) && Math.Abs(left.radius - right.radius) < 9.9999997473787516E-05);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(circle2 left, circle2 right)
		{
			return !(left == right);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2()
		{
			this._center = new point2();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2(circle2 other)
		{
			this._center = new point2();
			this._center = other._center;
			this._radius = other._radius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2(point2 centerPoint, double radiusValue)
		{
			this._center = new point2();
			this._radius = radiusValue;
			this._center = centerPoint;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual circle2 Clone()
		{
			return new circle2(this.center, this.radius);
		}

		/// <summary>
		/// If the center is at least one radius away from the line, the gap is centerDistance minus
		/// radius. A line that is not a segment and lies closer than that crosses the circle,
		/// giving 0. For a segment, crossings that fall off the segment are discarded; if none
		/// remain, the nearer endpoint's distance to the curve is returned. Example: radius 5 at
		/// the origin and segment (-1,0)-(1,0) give roots -5 and 5, both beyond halfLength 1, so
		/// count becomes 0 and each endpoint gives |1-5| = 4.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double DistanceTo(line2 line, GeomTol tolerance)
		{
			double centerDistance = line.DistanceTo(this._center);
			if (centerDistance >= this._radius)
			{
				return centerDistance - this._radius;
			}
			if (!(line is lineseg2))
			{
				return 0.0;
			}
			lineseg2 segment = (lineseg2)line;
			double[] parameters = new double[2];
			int count = this.FindIntersectNum(line, parameters, tolerance);
			// Parameters are measured from the segment's midpoint, so a root lies on the segment
			// when its absolute value is at most halfLength.
			double halfLength = segment.length / 2.0;
			if (count == 1)
			{
				if (Math.Abs(parameters[0]) > halfLength)
				{
					count = 0;
				}
			}
			else if (count == 2)
			{
				// Roots are ordered with parameters[0] <= parameters[1]. This branch counts how
				// many of them fall within [-halfLength, halfLength]; 0 means both lie beyond the
				// same end or beyond opposite ends.
				if (parameters[1] >= -halfLength && parameters[0] <= halfLength)
				{
					if (parameters[1] <= halfLength)
					{
						if (parameters[0] < -halfLength)
						{
							count = 1;
						}
					}
					else
					{
						count = ((parameters[0] >= -halfLength) ? 1 : 0);
					}
				}
				else
				{
					count = 0;
				}
			}
			if (count != 0)
			{
				return 0.0;
			}
			double startDistance = this.DistanceTo(line.StartPoint());
			double endDistance = this.DistanceTo(line.EndPoint());
			if (startDistance < endDistance)
			{
				return startDistance;
			}
			return endDistance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double DistanceTo(point2 point)
		{
			// Gives the distance from a point to the curve, whether the point lies inside or
			// outside.
			return Math.Abs(point.DistanceTo(this._center) - this._radius);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double DistanceTo(circle2 other)
		{
			double centerDistance = other.center.DistanceTo(this._center);
			if (centerDistance >= this._radius + other.radius)
			{
				return centerDistance - (this._radius + other.radius);
			}
			// Here one circle lies inside the other, so the gap is the larger radius minus the
			// center distance minus the smaller radius. For example, radii 5 and 2 with centers 1
			// apart give 2. Crossing circles fall through to 0.
			if (centerDistance <= Math.Abs(this._radius - other.radius))
			{
				double larger = (this._radius > other.radius) ? this._radius : other.radius;
				double smaller = (this._radius < other.radius) ? this._radius : other.radius;
				return larger - centerDistance - smaller;
			}
			return 0.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override point2 EndPoint()
		{
			return this.endpoint;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object value)
		{
			// A non-circle argument becomes null, so it compares unequal to this instance.
			return this == value as circle2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Intersect(entity2 other, ref List<point2> points, GeomTol tolerance)
		{
			// Defers to entity2, whose version returns false.
			return base.Intersect(other, ref points, tolerance);
		}

		/// <summary>
		/// Returns how many crossings are reported, from 0 to 2. When a segment check drops a
		/// point, interPnt2 keeps its computed value, so only the first count outputs apply.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int IntersectWith(line2 line, ref point2 interPnt1, ref point2 interPnt2, GeomTol tolerance)
		{
			double[] parameters = new double[2];
			int count = this.FindIntersectNum(line, parameters, tolerance);
			vector2 direction = line.Direction();
			if (count == 2)
			{
				interPnt1 = line.MidPoint() + direction * parameters[0];
				interPnt2 = line.MidPoint() + direction * parameters[1];
				if (line is lineseg2)
				{
					lineseg2 segment = (lineseg2)line;
					// If the first point lies off the segment, the second parameter moves into
					// slot 0. The count-1 block below then rebuilds interPnt1 from it and checks
					// it against the segment again.
					if (!segment.IsOn(interPnt1, tolerance.pointtol))
					{
						count--;
						parameters[0] = parameters[1];
					}
					else if (!segment.IsOn(interPnt2, tolerance.pointtol))
					{
						count--;
					}
				}
			}
			if (count == 1)
			{
				interPnt1 = line.MidPoint() + direction * parameters[0];
				if (line is lineseg2 && !line.IsOn(interPnt1, tolerance.pointtol))
				{
					count--;
				}
			}
			return count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int IntersectWith(circle2 other, ref point2 interPnt1, ref point2 interPnt2, GeomTol tolerance)
		{
			int count = 0;
			vector2 offset = other.center - (vector2)this._center;
			double distanceSquared = offset.Square();
			double radius1 = this._radius;
			double radius2 = other.radius;
			double radiusDifference = radius1 - radius2;
			if (distanceSquared < tolerance.vectol && Math.Abs(radiusDifference) < tolerance.vectol)
			{
				return count;
			}
			double differenceSquared = radiusDifference * radiusDifference;
			if (distanceSquared < differenceSquared)
			{
				return count;
			}
			double radiusSum = radius1 + radius2;
			double sumSquared = radiusSum * radiusSum;
			if (distanceSquared > sumSquared)
			{
				return count;
			}
			// The tangent branches are reached only when the squared values compare exactly equal:
			// to differenceSquared for internal tangency, to sumSquared for external tangency.
			if (distanceSquared < sumSquared)
			{
				if (differenceSquared < distanceSquared)
				{
					double inverseSquared = 1.0 / distanceSquared;
					double ratio = 0.5 * ((radius1 * radius1 - radius2 * radius2) * inverseSquared + 1.0);
					point2 chordMiddle = this._center + offset * ratio;
					double halfChord = Math.Sqrt(radius1 * radius1 * inverseSquared - ratio * ratio);
					vector2 perpendicular = new vector2(offset.Y, -offset.X);
					count = 2;
					interPnt1 = chordMiddle - perpendicular * halfChord;
					interPnt2 = chordMiddle + perpendicular * halfChord;
				}
				else
				{
					count = 1;
					// For internal tangency, radii 5 and 3 with the other center at (2,0) give
					// offset × 5/2 = (5,0).
					interPnt1 = this._center + offset * (radius1 / radiusDifference);
				}
			}
			else
			{
				count = 1;
				// The external tangent point lies along the offset at the fraction radius1 /
				// (radius1 + radius2).
				interPnt1 = this._center + offset * (radius1 / radiusSum);
			}
			return count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool IsContains(point2 point, double tolerance)
		{
			// Points inside the circle give a negative difference, so any point inside the circle
			// or within tolerance outside it counts as contained.
			return point.DistanceTo(this._center) - this.radius < tolerance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool IsContains(point2 point, GeomTol tolerance)
		{
			return point.DistanceTo(this._center) - this.radius < tolerance.pointtol;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEqualTo(circle2 other, double tolerance)
		{
			return this.center.IsEqualTo(other.center, tolerance) && Math.Abs(this.radius - other.radius) < tolerance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsOn(point2 point, double tolerance)
		{
			// Unlike IsContains, this test is two-sided and inclusive: only points within
			// tolerance of the curve itself qualify.
			return Math.Abs(point.DistanceTo(this._center) - this.radius) <= tolerance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override point2 MidPoint()
		{
			return this.midpoint;
		}

		/// <summary>
		/// Mirror, RotateBy, ScaleBy and both Transform overloads start from Clone() and change the
		/// clone's center. ScaleBy and the matrix Transform also multiply the clone's radius by the
		/// scale factor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2 Mirror(line2 line)
		{
			circle2 copy = this.Clone();
			copy.center.MirrorTo(line);
			return copy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2 RotateBy(double angle, point2 basePoint)
		{
			circle2 copy = this.Clone();
			copy.center.RotateTo(basePoint, angle);
			return copy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2 ScaleBy(double scaleFac, point2 basePoint)
		{
			circle2 copy = this.Clone();
			copy.center.ScaleBy(scaleFac, basePoint);
			copy.radius *= scaleFac;
			return copy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(point2 point, double radius)
		{
			this._center = point;
			this._radius = radius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override point2 StartPoint()
		{
			return this.startpoint;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Concatenates the center and radius text with the pieces that ol99ukmDA returns for
			// the given numbers.
			return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(3712) + this.center.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(3748) + this.radius.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1242);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2 Transform(matrix3 matrix)
		{
			circle2 copy = this.Clone();
			copy.center.Transform(matrix);
			copy.radius *= matrix.Scale();
			return copy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public circle2 Transform(vector2 offset)
		{
			circle2 copy = this.Clone();
			copy.center += offset;
			return copy;
		}

		/// <summary>
		/// Writes into afT the roots of t² + 2·projection·t + offsetSquared = 0 for points MidPoint
		/// + t·dir, which is the circle equation when dir has unit length. It returns how many
		/// roots it stored, and a zero-length direction gives 0. Example: radius 5 at the origin,
		/// midpoint (0,3) and dir (1,0) give projection 0, offsetSquared -16 and discriminant 16,
		/// so the roots are -4 and 4, meaning (-4,3) and (4,3).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int FindIntersectNum(line2 line, double[] afT, GeomTol tolerance)
		{
			vector2 dir = line.Direction();
			if (dir.IsZeroLength(tolerance))
			{
				return 0;
			}
			vector2 v = line.MidPoint() - (vector2)this._center;
			double lengthSquared = v.Square();
			double projection = dir.DotProduct(v);
			double offsetSquared = lengthSquared - this._radius * this._radius;
			double discriminant = projection * projection - offsetSquared;
			// Above the small fixed threshold, the two roots are distinct and are stored in
			// ascending order.
			if (discriminant > 9.9999997473787516E-06)
			{
				discriminant = Math.Sqrt(discriminant);
				afT[0] = -projection - discriminant;
				afT[1] = -projection + discriminant;
				return 2;
			}
			// Otherwise the line counts as tangent when its distance from the center, sqrt(|v|² −
			// projection²), is within radius plus pointtol, and -projection is stored as the only
			// root.
			discriminant = Math.Sqrt(Math.Abs(lengthSquared - projection * projection));
			if (discriminant > this._radius + tolerance.pointtol)
			{
				return 0;
			}
			afT[0] = -projection;
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private point2 ClosestPoint(point2 point)
		{
			vector2 vector = point - (vector2)this._center;
			// A point at the center has no single nearest point, so the point at angle zero is
			// returned. Any other point is pushed out along its direction from the center.
			if (vector.Square() < 9.9999997473787516E-06)
			{
				return this._center + new vector2(1.0, 0.0) * this._radius;
			}
			return this._center + vector.normal * this._radius;
		}

		/// <summary>
		/// These fields are protected, so subclasses can read and change the center and radius
		/// directly; the public properties wrap them.
		/// </summary>
		protected point2 _center;

		protected double _radius;
	}
}
