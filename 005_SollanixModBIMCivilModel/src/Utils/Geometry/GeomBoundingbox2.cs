/*
 * Keeps an axis-aligned 2D box as a lower-left and an upper-right corner, with min at or below max
 * on each axis whenever it is built through the constructors or Set, which sort the coordinates.
 * AddPoint, AddRect, expandBy and Offset edit the box's own corner objects in place. Mirror,
 * Rotate, Scale and both Transform overloads work on a Clone and return it, leaving this box as it
 * was. IntersectWith sorts two boxes into cases using the private HasArea, Contains and
 * IsDisjointFrom tests, and can write their overlap into a box the caller supplies.
 */
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomBoundingbox2 : entity2
    {
        private point2 minPoint;

        private point2 maxPoint;

        public GeomBoundingbox2()
        {
            minPoint = new point2();
            maxPoint = new point2();
        }

        public GeomBoundingbox2(GeomBoundingbox2 other)
        {
            minPoint = new point2();
            maxPoint = new point2();

            // The other box's corners are copied, so later in-place edits such as AddPoint or
            // expandBy on either box leave the other as it was.
            minPoint = new point2(other.minPoint);
            maxPoint = new point2(other.maxPoint);
        }

        /// <summary>
        /// Accepts any two opposite corners and sorts each axis on its own, as Set does.
        /// </summary>
        public GeomBoundingbox2(point2 minpt, point2 maxpt)
        {
            minPoint = new point2();
            maxPoint = new point2();

            minPoint = new point2(minpt.X < maxpt.X ? minpt.X : maxpt.X,
            minpt.Y < maxpt.Y ? minpt.Y : maxpt.Y);
            maxPoint = new point2(minpt.X < maxpt.X ? maxpt.X : minpt.X,
            minpt.Y < maxpt.Y ? maxpt.Y : minpt.Y);
        }

        public GeomBoundingbox2(double x1, double y1, double x2, double y2)
        {
            minPoint = new point2();
            maxPoint = new point2();
            Set(x1, y1, x2, y2);
        }

        /// <summary>
        /// Width times height taken straight from the corners, without the Math.Abs that Width and
        /// Height apply.
        /// </summary>
        public double Area
        {
            get
            {
                return (MaxPoint.X - MinPoint.X) * (MaxPoint.Y - MinPoint.Y);
            }
        }

        public point2 Center
        {
            get
            {
                return new point2((MinPoint.X + MaxPoint.X) / 2.0, (MinPoint.Y + MaxPoint.Y) / 2.0);
            }
        }

        /// <summary>
        /// Math.Abs keeps this non-negative even if the MinPoint or MaxPoint setter left the
        /// corners unordered.
        /// </summary>
        public double Height
        {
            get
            {
                return Math.Abs(MaxPoint.Y - MinPoint.Y);
            }
        }

        /// <summary>
        /// Perimeter, not the X extent: a 3 by 2 box gives 2 * (3 + 2) = 10.
        /// </summary>
        public double Length
        {
            get
            {
                return 2.0 * (MaxPoint.X - MinPoint.X + (MaxPoint.Y - MinPoint.Y));
            }
        }

        /// <summary>
        /// The setter stores the given object itself without sorting, so the caller must keep it at
        /// or above MinPoint on both axes.
        /// </summary>
        public point2 MaxPoint
        {
            get
            {
                return maxPoint;
            }
            set
            {
                maxPoint = value;
            }
        }

        public point2 MinPoint
        {
            get
            {
                return minPoint;
            }
            set
            {
                minPoint = value;
            }
        }

        public double Width
        {
            get
            {
                return Math.Abs(MaxPoint.X - MinPoint.X);
            }
        }

        /// <summary>
        /// Two nulls are equal and a single null is unequal; the casts to object keep this operator
        /// from calling itself. Otherwise both corner pairs are compared as vector2 values.
        /// </summary>
        public static bool operator ==(GeomBoundingbox2 left, GeomBoundingbox2 right)
        {
            return (object)left == null && (object)right == null || (object)left != null && (object)right != null && ((vector2)left.minPoint == (vector2)right.minPoint && (vector2)left.maxPoint == (vector2)right.maxPoint);
        }

        public static bool operator !=(GeomBoundingbox2 left, GeomBoundingbox2 right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Only ever grows the box, moving a corner outward on each axis where the point lies
        /// beyond it. Adding (6,-1) to (0,0)-(4,4) gives (0,-1)-(6,4).
        /// </summary>
        public void AddPoint(point2 point)
        {
            if (point.X > MaxPoint.X)
            {
                MaxPoint.X = point.X;
            }
            if (point.Y > MaxPoint.Y)
            {
                MaxPoint.Y = point.Y;
            }
            if (point.X < MinPoint.X)
            {
                MinPoint.X = point.X;
            }
            if (point.Y < MinPoint.Y)
            {
                MinPoint.Y = point.Y;
            }
        }

        /// <summary>
        /// Adding both corners turns this box into the union of the two boxes.
        /// </summary>
        public void AddRect(GeomBoundingbox2 rect)
        {
            AddPoint(rect.MinPoint);
            AddPoint(rect.MaxPoint);
        }

        /// <summary>
        /// The corner-sorting constructor builds new point2 objects from the coordinates, so the
        /// copy shares no corner object with this box.
        /// </summary>
        public GeomBoundingbox2 Clone()
        {
            return new GeomBoundingbox2(minPoint, maxPoint);
        }

        /// <summary>
        /// A non-box argument becomes null through as, and comparing a live box with null gives
        /// false.
        /// </summary>
        public override bool Equals(object value)
        {
            return this == value as GeomBoundingbox2;
        }

        /// <summary>
        /// A positive component pushes the max side out and a negative one pulls the min side out,
        /// so the box never shrinks: (2,-1) on (0,0)-(4,4) gives (0,-1)-(6,4).
        /// </summary>
        public void expandBy(vector2 vector)
        {
            if (vector.X > 0.0)
            {
                MaxPoint.X += vector.X;
            }
            if (vector.Y > 0.0)
            {
                MaxPoint.Y += vector.Y;
            }
            if (vector.X < 0.0)
            {
                MinPoint.X += vector.X;
            }
            if (vector.Y < 0.0)
            {
                MinPoint.Y += vector.Y;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns -1 when either box has no area, 0 when this box holds rect, 1 when rect holds
        /// this box, 2 when they are apart or only touch, and 3 when they overlap. The checks run
        /// in that order, so two equal boxes give 0. Only code 3 writes pResult, and only when it
        /// is not null.
        /// </summary>
        public int IntersectWith(GeomBoundingbox2 rect, GeomBoundingbox2 pResult)
        {
            int code = -1;
            if (HasArea() && rect.HasArea())
            {
                if (Contains(rect))
                {
                    code = 0;
                    return code;
                }
                if (rect.Contains(this))
                {
                    code = 1;
                    return code;
                }
                if (IsDisjointFrom(rect))
                {
                    code = 2;
                    return code;
                }
                else
                {
                    code = 3;
                    if (pResult != null)
                    {
                        // For overlapping boxes the overlap on each axis lies between the second
                        // and third of the four sorted edges. With this (0,0)-(4,4) and rect
                        // (2,1)-(6,3), x sorts to 0,2,4,6 and y to 0,1,3,4, which gives
                        // (2,1)-(4,3).
                        List<double> xValues = new List<double>();
                        List<double> yValues = new List<double>();
                        xValues.Add(MinPoint.X);
                        xValues.Add(MaxPoint.X);
                        xValues.Add(rect.MinPoint.X);
                        xValues.Add(rect.MaxPoint.X);
                        yValues.Add(MinPoint.Y);
                        yValues.Add(MaxPoint.Y);
                        yValues.Add(rect.MinPoint.Y);
                        yValues.Add(rect.MaxPoint.Y);
                        xValues.Sort();
                        yValues.Sort();

                        pResult.Set(xValues[1], yValues[1], xValues[2], yValues[2]);
                        return code;
                    }
                }

            }
            return code;
        }

        public bool IsEqualTo(GeomBoundingbox2 other, double tolerance)
        {
            return MinPoint.IsEqualTo(other.MinPoint, tolerance) && MaxPoint.IsEqualTo(other.MaxPoint, tolerance);
        }

        /// <summary>
        /// True when the point lies within tolerance of one of the four edges, with each edge
        /// reaching tolerance past its ends. The comparisons are strict, so a distance of exactly
        /// tolerance counts as off. A point inside the box away from the edges gives false.
        /// </summary>
        public override bool IsOn(point2 point, double tolerance)
        {
            if ((Math.Abs(point.X - MinPoint.X) < tolerance || Math.Abs(point.X - MaxPoint.X) < tolerance) && (point.Y > MinPoint.Y - tolerance && point.Y < MaxPoint.Y + tolerance) || (Math.Abs(point.Y - MinPoint.Y) < tolerance || Math.Abs(point.Y - MaxPoint.Y) < tolerance) && (point.X > MinPoint.X - tolerance && point.X < MaxPoint.X + tolerance))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works on a Clone, so mirroring its corners leaves this box's corners untouched.
        /// </summary>
        public GeomBoundingbox2 Mirror(line2 line)
        {
            GeomBoundingbox2 clone = Clone();
            clone.MinPoint.MirrorTo(line);
            clone.MaxPoint.MirrorTo(line);
            return clone;
        }

        public void Offset(double dist)
        {
            // For a 4 by 2 box, dist -0.5 gives a 3 by 1 box, but dist -1.5 is below minus half
            // the height (-1) and collapses the box to its center.
            if (dist < 0)
            {
                // Once the shrink passes half the smaller side, the box collapses to a single point at
                // its center instead of turning inside out.
                if (dist < -Width / 2.0 || dist < -Height / 2.0)
                {
                    point2 center = Center;
                    Set(center, center);
                    return;
                }
            }
            MinPoint.X -= dist;
            MinPoint.Y -= dist;
            MaxPoint.X += dist;
            MaxPoint.Y += dist;
        }

        /// <summary>
        /// The result is the axis-aligned box around all four rotated corners, so it usually grows
        /// after a turn. corner1 and corner2 are the top-left and bottom-right corners that Set
        /// alone would leave out.
        /// </summary>
        public GeomBoundingbox2 Rotate(point2 wrtPt, double angle)
        {
            GeomBoundingbox2 clone = Clone();
            point2 corner1 = new point2(MinPoint.X, MaxPoint.Y);
            point2 corner2 = new point2(MaxPoint.X, MinPoint.Y);
            // point2.RotateTo returns a new point, so the box is rebuilt from all four moved corners.
            clone.Set(MinPoint.RotateTo(wrtPt, angle), MaxPoint.RotateTo(wrtPt, angle));
            clone.AddPoint(corner1.RotateTo(wrtPt, angle));
            clone.AddPoint(corner2.RotateTo(wrtPt, angle));
            return clone;
        }

        /// <summary>
        /// Scales the two corners of a Clone about wrtpt and leaves this box as it was.
        /// </summary>
        public GeomBoundingbox2 Scale(point2 wrtpt, double scaleFactor)
        {
            GeomBoundingbox2 clone = Clone();
            clone.MinPoint.ScaleBy(scaleFactor, wrtpt);
            clone.MaxPoint.ScaleBy(scaleFactor, wrtpt);

            return clone;
        }

        /// <summary>
        /// Replaces both corner objects with new ones, so references taken earlier from MinPoint or
        /// MaxPoint no longer follow the box.
        /// </summary>
        public void Set(point2 minpt, point2 maxpt)
        {
            minPoint = new point2(minpt.X < maxpt.X ? minpt.X : maxpt.X,
            minpt.Y < maxpt.Y ? minpt.Y : maxpt.Y);
            maxPoint = new point2(minpt.X < maxpt.X ? maxpt.X : minpt.X,
            minpt.Y < maxpt.Y ? maxpt.Y : minpt.Y);
        }

        /// <summary>
        /// Takes any two opposite corners and sorts each axis: (5,1,2,3) gives min (2,1) and max
        /// (5,3).
        /// </summary>
        public void Set(double x1, double y1, double x2, double y2)
        {
            minPoint = new point2(x1 < x2 ? x1 : x2,
            y1 < y2 ? y1 : y2);
            maxPoint = new point2(x1 < x2 ? x2 : x1,
            y1 < y2 ? y2 : y1);
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Uses the same four-corner rebuild as Rotate, so a matrix that rotates or shears still
        /// yields an axis-aligned box around the moved corners.
        /// </summary>
        public GeomBoundingbox2 Transform(matrix3 matrix)
        {
            GeomBoundingbox2 clone = Clone();
            point2 corner1 = new point2(MinPoint.X, MaxPoint.Y);
            point2 corner2 = new point2(MaxPoint.X, MinPoint.Y);
            // point2.Transform returns a new point, so the box is rebuilt from all four moved corners.
            clone.Set(MinPoint.Transform(matrix), MaxPoint.Transform(matrix));
            clone.AddPoint(corner1.Transform(matrix));
            clone.AddPoint(corner2.Transform(matrix));
            return clone;
        }

        /// <summary>
        /// Translates a Clone by adding the same vector to both corners, which keeps their order on
        /// both axes.
        /// </summary>
        public GeomBoundingbox2 Transform(vector2 vector)
        {
            GeomBoundingbox2 clone = Clone();
            clone.MinPoint = clone.MinPoint + vector;
            clone.MaxPoint = clone.MaxPoint + vector;
            return clone;
        }

        /// <summary>
        /// Bounds are inclusive, so a point on an edge counts as inside.
        /// </summary>
        private bool ContainsPoint(point2 point)
        {
            if (point.X > MaxPoint.X || point.Y > MaxPoint.Y || point.X < MinPoint.X || point.Y < MinPoint.Y)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Inclusive on every side, so each of two equal boxes contains the other.
        /// </summary>
        private bool Contains(GeomBoundingbox2 other)
        {
            if (MinPoint.X > other.MinPoint.X || MinPoint.Y > other.MinPoint.Y || MaxPoint.X < other.MaxPoint.X || MaxPoint.Y < other.MaxPoint.Y)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Boxes that only share an edge or a corner count as disjoint, because the comparisons use
        /// &gt;= and &lt;=.
        /// </summary>
        private bool IsDisjointFrom(GeomBoundingbox2 other)
        {
            if (MinPoint.Y >= other.MaxPoint.Y || MaxPoint.Y <= other.MinPoint.Y || MinPoint.X >= other.MaxPoint.X || MaxPoint.X <= other.MinPoint.X)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Both sides must exceed GeomUtil.ZERO, so a box thinner than that has no area here even
        /// when its Area is not zero.
        /// </summary>
        private bool HasArea()
        {
            if (MaxPoint.X - MinPoint.X > GeomUtil.ZERO && MaxPoint.Y - MinPoint.Y > GeomUtil.ZERO)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false with no change when the box already has area. Otherwise it swaps each axis
        /// whose max is below its min and returns true, which leaves a flat but ordered box that
        /// still has no area.
        /// </summary>
        private bool Normalize()
        {
            if (HasArea())
            {
                return false;
            }
            if (MaxPoint.X < MinPoint.X)
            {
                double maxX = MaxPoint.X;
                double minX = MinPoint.X;
                GeomUtilTool<double>.Swap(ref maxX, ref minX);
                MaxPoint.X = maxX;
                MinPoint.X = minX;
            }
            if (MaxPoint.Y < MinPoint.Y)
            {
                double maxY = MaxPoint.Y;
                double minY = MinPoint.Y;
                GeomUtilTool<double>.Swap(ref maxY, ref minY);
                MaxPoint.Y = maxY;
                MinPoint.Y = minY;
            }
            return true;
        }
    }
}
