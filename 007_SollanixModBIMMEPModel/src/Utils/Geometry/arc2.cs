/*
 * Models a planar circular arc as a circle2 centre and radius plus stored start, mid and end
 * points, where the mid point fixes which way the arc turns. The constructors build an arc from
 * angles, direction vectors, projected points, three points on the curve, or a chord with a bulge
 * value; the bulge route goes through Set. The normal, angle and IsContains members derive the
 * turning direction and sweep from the three points. The distance, closest-point and intersection
 * methods start from full-circle results and use IsContains to keep only what falls on the arc.
 * Intersect turns intersection counts into point lists, and Tessellate steps points along the arc.
 */
using Sollanix.ModBIM.CivilModel.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
  public class arc2 : circle2
  {
    /// <summary>
    /// The start, end and mid points on the base circle. Normal, angle and IsContains read the
    /// turning direction and sweep from these three points and the centre, so changing one through
    /// its setter changes the arc.
    /// </summary>
    private point2 _startPoint;
    private point2 _endPoint;
    private point2 _midPoint;

    public arc2()
    {
      this._startPoint = new point2();
      this._endPoint = new point2();
      this._midPoint = new point2();
    }

    /// <summary>
    /// Copies the circle part and the three points.
    /// </summary>
    public arc2(arc2 other)
      : base((circle2) other)
    {
      this._startPoint = other._startPoint;
      this._endPoint = other._endPoint;
      this._midPoint = other._midPoint;
    }

    /// <summary>
    /// Angles are in radians. The mid point is placed halfway between the start and end angles.
    /// </summary>
    public arc2(point2 center, double radius, double startangle, double endangle)
      : base(center, radius)
    {
      this._startPoint = new point2();
      this._endPoint = new point2();
      this._midPoint = new point2();
      vector2 startDir = new vector2(1.0, 0.0);
      vector2 endDir = new vector2(1.0, 0.0);
      double adjustedEndAngle = endangle;
      // Two sweeps are adjusted so start and end do not land on the same point. A sweep of a full
      // turn, or just under one, is cut back to 3e-5 below a full turn, and a sweep under 1e-5 is
      // widened to 3e-5. For example, start 0 and end 2π give an end angle of 2π − 3e-5.
      if (endangle - startangle >= 6.283155307180344)
        adjustedEndAngle = startangle + 6.283185307179586 - 2.9999999242136255E-05;
      else if (Math.Abs(endangle - startangle) < 9.999999747378752E-06)
        adjustedEndAngle = startangle + 2.9999999242136255E-05;
      startDir = startDir.RotateTo(startangle);
      endDir = endDir.RotateTo(adjustedEndAngle);
      vector2 midDir = new vector2(1.0, 0.0);
      // The mid angle uses the adjusted end, so the mid point lies inside the stored sweep; for
      // start 0 and end π it lands at angle π/2.
      midDir = midDir.RotateTo((startangle + adjustedEndAngle) / 2.0);
      this._startPoint = center + startDir * radius;
      this._endPoint = center + endDir * radius;
      this._midPoint = center + midDir * radius;
    }

    public arc2(point2 center, double radius, vector2 startv, vector2 endv)
      : base(center, radius)
    {
      this._startPoint = new point2();
      this._endPoint = new point2();
      this._midPoint = new point2();
      // Only the directions of the vectors count, because each is normalised before it is scaled
      // by the radius. MidOnCircle then places the mid point on the counter-clockwise path from
      // start to end.
      this._startPoint = center + startv.normal * radius;
      this._endPoint = center + endv.normal * radius;
      this._midPoint = arc2.MidOnCircle(center, radius, this._startPoint, this._endPoint);
    }

    public arc2(point2 center, double radius, point2 startPnt, point2 endPnt)
      : base(center, radius)
    {
      this._startPoint = new point2();
      this._endPoint = new point2();
      this._midPoint = new point2();
      // Each input point is pushed along its ray from the centre onto the circle; for example,
      // centre (0,0), radius 2 and startPnt (3,0) give a start point of (2,0).
      this._startPoint = center + (startPnt - (vector2) center).normal * radius;
      this._endPoint = center + (endPnt - (vector2) center).normal * radius;
      this._midPoint = arc2.MidOnCircle(center, radius, this._startPoint, this._endPoint);
    }

    /// <summary>
    /// The point halfway along the counter-clockwise turn from start to end.
    /// </summary>
    private static point2 MidOnCircle(point2 center, double radius, point2 start, point2 end)
    {
      double startAngle = (start - (vector2) center).angle;
      double endAngle = (end - (vector2) center).angle;
      // Carrying the end a full turn on keeps the halfway angle on the counter-clockwise path.
      // Start angle 5 rad and end angle 1 rad become 5 and 1 + 2π, so the mid angle is about 6.14
      // rad.
      if (endAngle < startAngle)
        endAngle += 6.283185307179586;
      vector2 midDir = new vector2(1.0, 0.0);
      midDir = midDir.RotateTo((startAngle + endAngle) / 2.0);
      return center + midDir * radius;
    }

    public arc2(point2 startPnt, point2 midPnt, point2 endPnt)
    {
      this._startPoint = new point2();
      this._endPoint = new point2();
      this._midPoint = new point2();
      vector2 startToMid = midPnt - (vector2) startPnt;
      vector2 endToMid = midPnt - (vector2) endPnt;
      vector2 startToEnd = endPnt - (vector2) startPnt;
      // When start and end both lie within 1e-5 of the mid point, the arc collapses to a
      // zero-radius point at midPnt.
      if (startToMid.length < 9.999999747378752E-06 && endToMid.length < 9.999999747378752E-06)
      {
        this.center = midPnt;
        this.radius = 0.0;
        this._startPoint = midPnt;
        this._endPoint = midPnt;
        this._midPoint = midPnt;
      }
      else if (startToMid.length < 9.999999747378752E-06 || endToMid.length < 9.999999747378752E-06)
      {
        this.center.Set((startPnt.X + endPnt.X) / 2.0, (startPnt.Y + endPnt.Y) / 2.0);
        this.startpoint = startPnt;
        this.endpoint = endPnt;
        this.midpoint = midPnt;
        this.radius = startToEnd.length / 2.0;
      }
      else if (startToEnd.length < 9.999999747378752E-06)
      {
        this.center.Set((midPnt.X + endPnt.X) / 2.0, (midPnt.Y + endPnt.Y) / 2.0);
        this._startPoint = startPnt;
        this._endPoint = endPnt;
        this._midPoint = midPnt;
        this.radius = endToMid.length / 2.0;
      }
      else
      {
        // In the general case the centre is the point equidistant from all three inputs. Row 1
        // (a1, b1, c1) is |P−start|² = |P−end|² and row 2 is |P−mid|² = |P−start|², each reduced
        // to a line a·x + b·y = c.
        double a1 = 2.0 * (startPnt.X - endPnt.X);
        double b1 = 2.0 * (startPnt.Y - endPnt.Y);
        double c1 = startPnt.X * startPnt.X + startPnt.Y * startPnt.Y - endPnt.X * endPnt.X - endPnt.Y * endPnt.Y;
        double a2 = 2.0 * (midPnt.X - startPnt.X);
        double b2 = 2.0 * (midPnt.Y - startPnt.Y);
        double c2 = midPnt.X * midPnt.X + midPnt.Y * midPnt.Y - startPnt.X * startPnt.X - startPnt.Y * startPnt.Y;
        // Cramer's rule solves the two lines, and the points must not be collinear because that
        // makes the shared denominator zero. For example, start (1,0), mid (0,1) and end (−1,0)
        // give a1=4, b1=0, c1=0, a2=−2, b2=2, c2=0, a denominator of −8, centre (0,0) and radius
        // 1.
        double centerX = (b1 * c2 - b2 * c1) / (b1 * a2 - b2 * a1);
        double centerY = (a2 * c1 - a1 * c2) / (b1 * a2 - b2 * a1);
        double arcRadius = Math.Sqrt((centerX - endPnt.X) * (centerX - endPnt.X) + (centerY - endPnt.Y) * (centerY - endPnt.Y));
        this.center.Set(centerX, centerY);
        this._startPoint = startPnt;
        this._endPoint = endPnt;
        this._midPoint = midPnt;
        this.radius = arcRadius;
      }
    }

    public arc2(point2 startPnt, point2 endPnt, double bulge)
    {
      this._startPoint = new point2();
      this._endPoint = new point2();
      this._midPoint = new point2();
      // When Set rejects the input because the chord or the bulge is under 1e-5, the points keep
      // their defaults and the radius is set to zero.
      if (this.Set(startPnt, endPnt, bulge))
        return;
      this.radius = 0.0;
    }

    public bool Set(point2 startPnt, point2 endPnt, double bulge)
    {
      vector2 direction = endPnt - (vector2) startPnt;
      // Set needs a chord of at least 1e-5 and a bulge of magnitude at least 1e-5; otherwise it
      // returns false without assigning anything.
      if (direction.length >= 9.999999747378752E-06 && Math.Abs(bulge) >= 9.999999747378752E-06)
      {
        // The bulge sign picks the side: a negative bulge flips the offset direction and stores
        // the two points swapped.
        if (bulge > 0.0)
        {
          direction = direction.perp;
          this.startpoint = startPnt;
          this.endpoint = endPnt;
        }
        else
        {
          direction = -direction.perp;
          this.startpoint = endPnt;
          this.endpoint = startPnt;
        }
        // includedAngle is half the arc's sweep, since the sweep is 4·atan|bulge|. The offset is
        // the distance from the chord midpoint to the centre: half the chord over the tangent of
        // that half sweep. For example, chord (0,0)–(2,0) with bulge 1 gives includedAngle π/2, an
        // offset of about zero, centre (1,0) and radius 1, which is a half circle.
        double includedAngle = Math.Atan(Math.Abs(bulge)) * 2.0;
        double offset = endPnt.DistanceTo(startPnt) / 2.0 / Math.Tan(includedAngle);
        this.center.Set((startPnt.X + endPnt.X) / 2.0, (startPnt.Y + endPnt.Y) / 2.0);
        // For |bulge| above 1 the half sweep passes π/2, its tangent turns negative, and the
        // centre moves to the other side of the chord, giving an arc longer than a half circle.
        this.center += direction.normal * offset;
        this.radius = this.center.DistanceTo(startPnt);
        // The mid point lies one radius from the centre, opposite the offset direction, which is
        // the side where the arc bows away from the chord.
        this.midpoint = this.center - direction.normal * this.radius;
        return true;
      }
      return false;
    }

    public CivilModel.Utils.Geometry.vector3 normal
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        // Only the sign of the Z part is used elsewhere. Angle and IsContains compare it with the
        // Z of their own cross products to tell whether a turn runs the arc's way.
        vector2 startDir = (this.startpoint - (vector2) this.center).normal;
        vector2 midDir = (this.midpoint - (vector2) this.center).normal;
        return startDir.CrossProduct(midDir);
      }
    }

    public point2 startpoint
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this._startPoint;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this._startPoint = value;
      }
    }

    public point2 endpoint
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this._endPoint;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this._endPoint = value;
      }
    }

    public point2 midpoint
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this._midPoint;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this._midPoint = value;
      }
    }

    public double length
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        // Arc length is sweep times radius; for example, radius 2 and a sweep of π/2 give π.
        return this.angle * this.radius;
      }
    }

    public double startangle
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return (this.startpoint - (vector2) this.center).angle;
      }
    }

    public double endangle
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return (this.endpoint - (vector2) this.center).angle;
      }
    }

    public double angle
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        point2 startVec = this.startpoint - (vector2) this.center;
        vector2 endVec = this.endpoint - (vector2) this.center;
        // The angle between the start and end rays is the sweep when the start-to-end turn matches
        // the start-to-mid turn given by normal. If their Z signs differ, the arc goes the long
        // way round and the full-turn complement is used, so an AngleTo result of π/2 becomes
        // 3π/2.
        double sweep = startVec.AngleTo(endVec);
        if (startVec.CrossProduct(endVec).Z * this.normal.Z < 0.0)
          sweep = 6.283185307179586 - sweep;
        return sweep;
      }
    }

    public double area
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        // A sweep within 1e-5 of a full turn counts as a whole circle.
        if (Math.Abs(this.angle - 6.283185307179586) < 9.999999747378752E-06)
          return this.radius * this.radius * Math.PI;
        lineseg2 chord = new lineseg2(this.startpoint, this.endpoint);
        double chordDistance = chord.DistanceTo(this.center);
        double triangleArea = chord.length * chordDistance / 2.0;
        // This is the area between the arc and its chord: the sector area θr²/2 minus the triangle
        // of centre, start and end for sweeps up to π, and plus that triangle beyond π. For
        // example, radius 1 and a quarter turn give 0.785 − 0.5 ≈ 0.285.
        return this.angle * this.radius * this.radius / 2.0 + (this.angle > Math.PI ? triangleArea : -triangleArea);
      }
    }

    public override bool IsOn(point2 point, double tolerance)
    {
      return this.IsContains(point, tolerance);
    }

    public override point2 StartPoint()
    {
      return this.startpoint;
    }

    public override point2 EndPoint()
    {
      return this.endpoint;
    }

    public override point2 MidPoint()
    {
      return this.midpoint;
    }

    public double DistanceTo(point2 point)
    {
      // The point is projected radially onto the full circle. If that foot lies on the arc
      // (tolerance 1e-4) it is the nearest arc point; otherwise the nearer end point wins, with
      // the end chosen on a tie.
      vector2 direction = (point - (vector2) this.center).normal;
      point2 projected = this.center + direction * this.radius;
      if (this.IsContains(projected, 9.999999747378752E-05))
        return point.DistanceTo(projected);
      double distToStart = point.DistanceTo(this.startpoint);
      double distToEnd = point.DistanceTo(this.endpoint);
      if (distToStart >= distToEnd)
        return distToEnd;
      return distToStart;
    }

    public double DistanceTo(line2 line)
    {
      point2 pnt1 = new point2();
      point2 pnt2 = new point2();
      // Any intersection between the arc and the line makes the distance zero.
      if (this.IntersectWith(line, ref pnt1, ref pnt2, new GeomTol()) > 0)
        return 0.0;
      // Otherwise the minimum is taken over several candidates: the line's distance to each arc
      // end point, the arc's distance to each end of a segment, and the arc point facing the foot
      // of the perpendicular from the centre.
      point2 foot = line.ClosestPointTo(this.center);
      vector2 direction = foot - (vector2) this.center;
      direction.Normalize();
      double minDistance = line.DistanceTo(this.startpoint);
      double distance = line.DistanceTo(this.endpoint);
      if (minDistance > distance)
        minDistance = distance;
      if (line is lineseg2)
      {
        double distToLineStart = this.DistanceTo(line.StartPoint());
        double distToLineEnd = this.DistanceTo(line.EndPoint());
        if (distToLineStart > distToLineEnd)
          distToLineStart = distToLineEnd;
        if (minDistance > distToLineStart)
          minDistance = distToLineStart;
      }
      // That last candidate is skipped when the foot falls on the centre, where the direction has
      // no length, or when the facing circle point lies off the arc.
      if (direction.length > 9.999999747378752E-06)
      {
        point2 point = this.center + direction * this.radius;
        if (this.IsContains(point, 9.999999747378752E-05))
        {
          distance = point.DistanceTo(foot);
          if (minDistance >= distance)
            return distance;
        }
      }
      return minDistance;
    }

    public double DistanceTo(circle2 otherCircle)
    {
      // Against a full circle, the cases follow the two centres. Concentric circles give the
      // radius difference; apart circles (centre distance at least the radius sum) give the gap;
      // nested ones give the inner clearance; crossing ones give zero when the arc meets the
      // circle. Each case falls back to the circle's distance from the arc end points when the
      // closest circle point is off the arc. For example, centre (0,0) radius 1 against centre
      // (5,0) radius 2 gives 5 − 3 = 2 if (1,0) is on the arc.
      double centerDistance = otherCircle.center.DistanceTo(this.center);
      vector2 direction = otherCircle.center - (vector2) this.center;
      direction.Normalize();
      point2 nearPoint = this.center + direction * this.radius;
      if (!(otherCircle is arc2))
      {
        if (direction.length <= 9.999999747378752E-06)
          return Math.Abs(this.radius - otherCircle.radius);
        if (centerDistance >= this.radius + otherCircle.radius)
        {
          if (this.IsContains(nearPoint, 9.999999747378752E-05))
            return centerDistance - (this.radius + otherCircle.radius);
          double distStart = otherCircle.DistanceTo(this.startpoint);
          double distEnd = otherCircle.DistanceTo(this.endpoint);
          return Math.Min(distStart, distEnd);
        }
        if (centerDistance <= Math.Abs(this.radius - otherCircle.radius))
        {
          // When this arc encloses the circle, the nearest point faces the circle's centre. When
          // it sits inside the circle, the nearest point of this arc is the one facing away,
          // farPoint.
          if (this.IsContains(nearPoint, 9.999999747378752E-05) && this.radius > otherCircle.radius)
            return this.radius - otherCircle.radius - centerDistance;
          point2 farPoint = this.center - direction * this.radius;
          if (this.IsContains(farPoint, 9.999999747378752E-05) && this.radius < otherCircle.radius)
            return otherCircle.DistanceTo(farPoint);
          double distStart = otherCircle.DistanceTo(this.startpoint);
          double distEnd = otherCircle.DistanceTo(this.endpoint);
          return Math.Min(distStart, distEnd);
        }
        point2 interPnt1 = new point2();
        point2 interPnt2 = new point2();
        if (this.IntersectWith(otherCircle, ref interPnt1, ref interPnt2, new GeomTol()) == 0)
        {
          double distStart = otherCircle.DistanceTo(this.startpoint);
          double distEnd = otherCircle.DistanceTo(this.endpoint);
          return Math.Min(distStart, distEnd);
        }
        return 0.0;
      }
      // For two arcs the same cases apply, but a closed-form gap needs the facing point on both
      // arcs. Otherwise the result is the smallest distance from either arc's end points to the
      // other.
      point2 otherNearPoint = otherCircle.center - direction * otherCircle.radius;
      if (direction.length <= 9.999999747378752E-06)
      {
        double distStart = otherCircle.DistanceTo(this.startpoint);
        double distEnd = otherCircle.DistanceTo(this.endpoint);
        double distOtherStart = this.DistanceTo(otherCircle.startpoint);
        double distOtherEnd = this.DistanceTo(otherCircle.endpoint);
        return Math.Min(Math.Min(distStart, distEnd), Math.Min(distOtherStart, distOtherEnd));
      }
      if (centerDistance >= this.radius + otherCircle.radius)
      {
        if (this.IsContains(nearPoint, 9.999999747378752E-05) && otherCircle.IsContains(otherNearPoint, 9.999999747378752E-05))
          return centerDistance - (this.radius + otherCircle.radius);
        double distStart = otherCircle.DistanceTo(this.startpoint);
        double distEnd = otherCircle.DistanceTo(this.endpoint);
        double distOtherStart = this.DistanceTo(otherCircle.startpoint);
        double distOtherEnd = this.DistanceTo(otherCircle.endpoint);
        return Math.Min(Math.Min(distStart, distEnd), Math.Min(distOtherStart, distOtherEnd));
      }
      if (centerDistance <= Math.Abs(this.radius - otherCircle.radius))
      {
        point2 farPoint = this.center - direction * this.radius;
        // In the nested case the inner arc's point on the same side as the outer arc's facing
        // point gives the clearance: the larger radius minus the smaller radius minus the centre
        // distance.
        point2 otherFarPoint = otherCircle.center + direction * otherCircle.radius;
        if (this.IsContains(nearPoint, 9.999999747378752E-05) && otherCircle.IsContains(otherFarPoint, 9.999999747378752E-05) && this.radius >= otherCircle.radius)
          return this.radius - otherCircle.radius - centerDistance;
        if (this.IsContains(farPoint, 9.999999747378752E-05) && otherCircle.IsContains(otherNearPoint, 9.999999747378752E-05) && this.radius <= otherCircle.radius)
          return otherCircle.radius - this.radius - centerDistance;
        double distStart = otherCircle.DistanceTo(this.startpoint);
        double distEnd = otherCircle.DistanceTo(this.endpoint);
        double distOtherStart = this.DistanceTo(otherCircle.startpoint);
        double distOtherEnd = this.DistanceTo(otherCircle.endpoint);
        return Math.Min(Math.Min(distStart, distEnd), Math.Min(distOtherStart, distOtherEnd));
      }
      point2 pnt1 = new point2();
      point2 pnt2 = new point2();
      if (this.IntersectWith(otherCircle, ref pnt1, ref pnt2, new GeomTol()) == 0)
      {
        double distStart = otherCircle.DistanceTo(this.startpoint);
        double distEnd = otherCircle.DistanceTo(this.endpoint);
        double distOtherStart = this.DistanceTo(otherCircle.startpoint);
        double distOtherEnd = this.DistanceTo(otherCircle.endpoint);
        return Math.Min(Math.Min(distStart, distEnd), Math.Min(distOtherStart, distOtherEnd));
      }
      return 0.0;
    }

    public point2 ClosestPointTo(point2 point)
    {
      vector2 v = point - (vector2) this.center;
      // A point within about 0.003 of the centre (squared length under 1e-5) has no radial
      // direction, so the start point is returned.
      if (v.Square() < 9.999999747378752E-06)
        return this.startpoint;
      point2 projected = this.center + v.normal * this.radius;
      // Otherwise the radial projection is returned when it lies on the arc, and the nearer end
      // point when it does not, with the end chosen on a tie.
      if (this.IsContains(projected, 9.999999747378752E-05))
        return projected;
      double distToStart = point.DistanceTo(this.startpoint);
      double distToEnd = point.DistanceTo(this.endpoint);
      if (distToStart >= distToEnd)
        return this.endpoint;
      return this.startpoint;
    }

    public override int IntersectWith(
      circle2 otherCircle,
      ref point2 interPnt1,
      ref point2 interPnt2,
      GeomTol geomTol)
    {
      // The circle-circle result is filtered so only points on this arc, and on the other arc when
      // it is one, stay counted. A failing first point is replaced by the second before the count
      // drops, and the count-one check then tests the moved point. So the kept points always sit
      // in the first count slots, and a dropped slot keeps its old value.
      int count = base.IntersectWith(otherCircle, ref interPnt1, ref interPnt2, geomTol);
      if (!(otherCircle is arc2))
      {
        if (count == 2)
        {
          // Against a full circle, the arc test uses only the point tolerance, through the double
          // overload.
          if (!this.IsContains(interPnt1, geomTol.pointtol))
          {
            interPnt1 = interPnt2;
            --count;
          }
          else if (!this.IsContains(interPnt2, geomTol.pointtol))
            --count;
        }
        if (count == 1 && !this.IsContains(interPnt1, geomTol.pointtol))
          --count;
      }
      else
      {
        arc2 otherArc = otherCircle as arc2;
        if (count == 2)
        {
          if (this.IsContains(interPnt1, geomTol) && otherArc.IsContains(interPnt1, geomTol))
          {
            if (!this.IsContains(interPnt2, geomTol) || !otherArc.IsContains(interPnt2, geomTol))
              --count;
          }
          else
          {
            interPnt1 = interPnt2;
            --count;
          }
        }
        if (count == 1 && (!this.IsContains(interPnt1, geomTol) || !otherArc.IsContains(interPnt1, geomTol)))
          --count;
      }
      return count;
    }

    public override int IntersectWith(
      line2 line,
      ref point2 interPnt1,
      ref point2 interPnt2,
      GeomTol geomTol)
    {
      double[] parameters = new double[2];
      this.FindIntersectNum(line, parameters, geomTol);
      // Line intersections are filtered the same way as circle ones: points outside the arc are
      // dropped and the survivors are moved to the front.
      int count = base.IntersectWith(line, ref interPnt1, ref interPnt2, geomTol);
      if (count == 2)
      {
        if (!this.IsContains(interPnt1, geomTol))
        {
          interPnt1 = interPnt2;
          --count;
        }
        else if (!this.IsContains(interPnt2, geomTol))
          --count;
      }
      if (count == 1 && !this.IsContains(interPnt1, geomTol))
        --count;
      return count;
    }

    public override bool IsContains(point2 point, double tolerance)
    {
      // First the point must lie within tolerance of the circle. Then its angle from the start
      // ray, turned to run the arc's way, must fall inside the sweep.
      if (Math.Abs(point.DistanceTo(this._center) - this.radius) < tolerance)
      {
        vector2 startVec = this.startpoint - (vector2) this.center;
        vector2 pointVec = point - (vector2) this.center;
        double pointAngle = startVec.AngleTo(pointVec);
        // Points within 0.001 rad of the start ray pass at once, whichever side they fall on.
        if (Math.Abs(pointAngle) < 0.001)
          return true;
        // A turn against the arc's direction (opposite Z signs) is replaced by its full-turn
        // complement; for example, a point π/2 behind the start counts as 3π/2 along.
        if (startVec.CrossProduct(pointVec).Z * this.normal.Z < 0.0)
          pointAngle = 6.283185307179586 - pointAngle;
        // Only angles strictly below the absolute sweep pass.
        if (pointAngle < Math.Abs(this.angle))
          return true;
      }
      return false;
    }

    public override bool IsContains(point2 point, GeomTol geomTol)
    {
      if (base.IsContains(point, geomTol))
      {
        vector2 startVec = this.startpoint - (vector2) this.center;
        vector2 pointVec = point - (vector2) this.center;
        double pointAngle = startVec.AngleTo(pointVec);
        // This overload takes its radial test from the base circle and its angular tolerance from
        // vectol. The tolerance applies near the start ray and past the end alike, so points up to
        // vectol beyond the sweep still count.
        if (Math.Abs(pointAngle) < geomTol.vectol)
          return true;
        if (startVec.CrossProduct(pointVec).Z * this.normal.Z < 0.0)
          pointAngle = 6.283185307179586 - pointAngle;
        if (Math.Abs(pointAngle) - Math.Abs(this.angle) < geomTol.vectol)
          return true;
      }
      return false;
    }

    public override bool Intersect(
      entity2 entity,
      ref List<point2> points,
      GeomTol geomTol)
    {
      // lineseg2 is tested before line2 so segments get the on-segment filter. The arc is first
      // intersected with the whole line, then each point is kept only if it lies on the segment.
      if (entity is lineseg2)
      {
        point2 pnt1 = new point2();
        point2 pnt2 = new point2();
        lineseg2 segment = (lineseg2) entity;
        int count = this.IntersectWith((line2) segment, ref pnt1, ref pnt2, geomTol);
        if (count == 0)
          return false;
        if (1 == count)
        {
          if (segment.IsOn(pnt1, geomTol.pointtol))
          {
            points.Add(pnt1);
            return true;
          }
          return false;
        }
        if (2 == count)
        {
          if (segment.IsOn(pnt1, geomTol.pointtol))
            points.Add(pnt1);
          if (segment.IsOn(pnt2, geomTol.pointtol))
            points.Add(pnt2);
          // Points are appended to the caller's list, and this check counts the whole list,
          // including any entries it already held.
          return points.Count > 0;
        }
      }
      if (entity is line2)
      {
        point2 pnt1 = new point2();
        point2 pnt2 = new point2();
        int count = this.IntersectWith((line2) entity, ref pnt1, ref pnt2, geomTol);
        if (count == 0)
          return false;
        if (1 == count)
        {
          points.Add(pnt1);
          return true;
        }
        if (2 == count)
        {
          points.Add(pnt1);
          points.Add(pnt2);
          return true;
        }
      }
      if (entity is circle2 || entity is arc2)
      {
        point2 pnt1 = new point2();
        point2 pnt2 = new point2();
        // Both circles and arcs go to the circle2 overload of IntersectWith, which checks for arc2
        // at run time and applies the two-arc filter.
        int count = this.IntersectWith(entity is circle2 ? (circle2) entity : (circle2) (arc2) entity, ref pnt1, ref pnt2, geomTol);
        if (count == 0)
          return false;
        if (1 == count)
        {
          points.Add(pnt1);
          return true;
        }
        if (2 == count)
        {
          points.Add(pnt1);
          points.Add(pnt2);
          return true;
        }
      }
      return false;
    }

    public arc2 Clone()
    {
      // Copies centre, radius and the three points.
      return new arc2(this);
    }

    /// <summary>
    /// Step angle is in radians and must be positive. The span runs counter-clockwise from the start
    /// angle to the end angle, so arcs running clockwise may get a step count that does not match
    /// the sweep.
    /// </summary>
    public List<point2> Tessellate(double angle)
    {
      List<point2> points = new List<point2>();
      double fromAngle = this.startangle;
      double toAngle = this.endangle;
      // An end angle below the start angle is carried a full turn on, as the points are stepped
      // counter-clockwise from the start point.
      if (fromAngle > toAngle)
        toAngle += 6.283185307179586;
      // The step count is the whole number of steps that fit in the span, and the list holds the
      // start, the stepped points and the end. For example, a span of 1.0 rad with a step of 0.3
      // gives 3 steps and 5 points.
      int count = (int) ((toAngle - fromAngle) / angle);
      point2 arcCenter = this.center;
      double arcRadius = this.radius;
      vector2 direction = this.startpoint - (vector2) arcCenter;
      points.Add(this.startpoint);
      for (int index = 0; index < count; ++index)
      {
        direction = direction.RotateTo(angle);
        point2 pnt = arcCenter + direction.normal * arcRadius;
        points.Add(pnt);
      }
      points.Add(this.endpoint);
      return points;
    }

    public static List<point2> Tessellate(
      double bugle,
      point2 start_pt,
      point2 end_pt,
      double angle)
    {
      List<point2> points = new List<point2>();
      arc2 arc = new arc2(start_pt, end_pt, bugle);
      double arcRadius = arc.radius;
      point2 arcCenter = arc.center;
      point2 startVec = start_pt - (vector2) arcCenter;
      // For a negative bulge, Set stores the points swapped, but the stepping still starts from
      // start_pt, and arc.angle supplies the span. For example, a sweep of 2.0 rad with a step of
      // 0.5 gives 4 steps and 6 points.
      int count = (int) (arc.angle / angle);
      points.Add(start_pt);
      vector2 direction = startVec;
      for (int index = 0; index < count; ++index)
      {
        // Bulges below 1e-4 step clockwise; the point count comes from the arc sweep.
        direction = bugle < 9.999999747378752E-05 ? direction.RotateTo(-angle) : direction.RotateTo(angle);
        point2 pnt = arcCenter + direction.normal * arcRadius;
        points.Add(pnt);
      }
      points.Add(end_pt);
      return points;
    }
  }
}
