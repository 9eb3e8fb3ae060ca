/*
 * Cuts plan strips out of Revit geometry. Each method builds a vertical box-shaped solid from a
 * split line, or from two lines. Any split line is flattened to Z = 0, and the box is given the
 * height of the input plus 0.01 at each end before GeometryCreationUtilities extrudes it.
 * SplitCurve keeps the pieces of a curve that lie inside that box. The two SplitSolid overloads
 * intersect a solid with the box through BooleanOperation.Execute. All three catch every exception
 * and return an empty list or null instead, so callers must check the result.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	public class SplitElementUtils
	{
		/// <summary>
		/// Returns the parts of splittingCurve that lie inside a strip of width splitWidth
		/// (converted by mmToRevit), centred on splitLine in plan and spanning the curve's full
		/// height. It returns an empty list for a non-positive width, null inputs, a split line
		/// that is a point in plan, a Line parallel to it in plan, no overlap, or any exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<Curve> SplitCurve(Curve splittingCurve, Line splitLine, int splitWidth)
		{
			List<Curve> list = new List<Curve>();
			try
			{
				if (splitWidth <= 0 || splitLine == null || splittingCurve == null)
				{
					return list;
				}
				XYZ xYZ = splitLine.GetEndPoint(0);
				XYZ xYZ2 = splitLine.GetEndPoint(1);
				// Dropping Z turns the split into a plan line, so a sloped split line still cuts
				// straight down through the curve.
				xYZ = new XYZ(xYZ.X, xYZ.Y, 0.0);
				xYZ2 = new XYZ(xYZ2.X, xYZ2.Y, 0.0);
				// End points closer than 0.001 in plan give no direction to normalize, so the
				// method stops here.
				if (XYZTool.SamePoint(xYZ, xYZ2, 0.001))
				{
					return list;
				}
				XYZ xYZ3 = (xYZ2 - xYZ).Normalize();
				// Only straight curves are tested for being parallel in plan, in either direction.
				// Arcs and other curves skip this test.
				if (splittingCurve is Line)
				{
					Line line = splittingCurve as Line;
					XYZ xYZ4 = new XYZ(line.Direction.X, line.Direction.Y, 0.0);
					xYZ4 = xYZ4.Normalize();
					if (xYZ4.IsAlmostEqualTo(xYZ3, 0.001) || xYZ4.IsAlmostEqualTo(-xYZ3, 0.001))
					{
						return list;
					}
				}
				double num = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(splitWidth);
				double num2 = num * 0.5;
				// Z cross the direction is the horizontal perpendicular to the left of the split
				// line. Scaled by half the width, it moves the line onto the strip's left edge.
				// Example: a split line along +X gives +Y, so with width w the edge sits at y +
				// w/2.
				XYZ xYZ5 = XYZ.BasisZ.CrossProduct(xYZ3).Normalize() * num2;
				xYZ += xYZ5;
				xYZ2 += xYZ5;
				XYZ endPoint = splittingCurve.GetEndPoint(0);
				XYZ endPoint2 = splittingCurve.GetEndPoint(1);
				double num3;
				double num4;
				// The height range comes from the curve end points and its tessellated points,
				// padded by 0.01 at both ends so points at the limits still fall inside the slab.
				if (MathCalcFunc.CompareValue(endPoint.Z, endPoint2.Z, 0.0001) < 0)
				{
					num3 = endPoint.Z;
					num4 = endPoint2.Z;
				}
				else
				{
					num3 = endPoint2.Z;
					num4 = endPoint.Z;
				}
				foreach (XYZ xYZ6 in splittingCurve.Tessellate())
				{
					num3 = Math.Min(num3, xYZ6.Z);
					num4 = Math.Max(num4, xYZ6.Z);
				}
				num3 -= 0.01;
				num4 += 0.01;
				// Both ends drop to the padded minimum height, so the rectangle built below starts
				// at the bottom of the range.
				xYZ += XYZ.BasisZ * num3;
				xYZ2 += XYZ.BasisZ * num3;
				List<CurveLoop> list2 = new List<CurveLoop>();
				CurveLoop curveLoop = new CurveLoop();
				list2.Add(curveLoop);
				// Four lines form a closed vertical rectangle standing on the offset edge, from
				// num3 up to num4: along the bottom, up, back along the top, then down.
				curveLoop.Append(Line.CreateBound(xYZ, xYZ2));
				curveLoop.Append(Line.CreateBound(xYZ2, xYZ2 + XYZ.BasisZ * (num4 - num3)));
				curveLoop.Append(Line.CreateBound(xYZ2 + XYZ.BasisZ * (num4 - num3), xYZ + XYZ.BasisZ * (num4 - num3)));
				curveLoop.Append(Line.CreateBound(xYZ + XYZ.BasisZ * (num4 - num3), xYZ));
				// Extruding along -xYZ5 by the full width sweeps the rectangle back across the
				// split line to the right edge. This gives a slab centred on splitLine with half
				// the width on each side.
				Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(list2, -xYZ5, num);
				if (solid != null)
				{
					SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
					// CurveSegmentsInside returns only the pieces inside the solid. A curve
					// crossing the slab once yields one segment, and a curve that leaves and
					// re-enters yields one segment per pass.
					solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
					SolidCurveIntersection solidCurveIntersection = solid.IntersectWithCurve(splittingCurve, solidCurveIntersectionOptions);
					if (solidCurveIntersection != null && solidCurveIntersection.SegmentCount > 0)
					{
						for (int i = 0; i < solidCurveIntersection.SegmentCount; i++)
						{
							list.Add(solidCurveIntersection.GetCurveSegment(i));
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return list;
		}

		/// <summary>
		/// Returns the strip of solid splitWidth wide, centred on splitLine. Returns null on bad
		/// input, when the boolean step reports failure, or on any exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Solid SplitSolid(Solid solid, Line splitLine, int splitWidth)
		{
			Solid solid2 = null;
			try
			{
				if (splitWidth <= 0 || solid == null || splitLine == null)
				{
					return null;
				}
				XYZ xYZ = splitLine.GetEndPoint(0);
				XYZ xYZ2 = splitLine.GetEndPoint(1);
				xYZ = new XYZ(xYZ.X, xYZ.Y, 0.0);
				xYZ2 = new XYZ(xYZ2.X, xYZ2.Y, 0.0);
				if (XYZTool.SamePoint(xYZ, xYZ2, 0.001))
				{
					return null;
				}
				XYZ xYZ3 = (xYZ2 - xYZ).Normalize();
				// The strip is built the same way as in SplitCurve. The height range comes from
				// the solid's bounding box instead of from tessellated points.
				double num = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(splitWidth);
				double num2 = num * 0.5;
				XYZ xYZ4 = XYZ.BasisZ.CrossProduct(xYZ3).Normalize() * num2;
				xYZ += xYZ4;
				xYZ2 += xYZ4;
				// GetBoundingBox values are in the box's own Transform frame. Mapping Min and Max
				// into model coordinates before reading Z gives real heights.
				BoundingBoxXYZ boundingBoxXYZ = solid.GetBoundingBox();
				boundingBoxXYZ.Max = boundingBoxXYZ.Transform.OfPoint(boundingBoxXYZ.Max);
				boundingBoxXYZ.Min = boundingBoxXYZ.Transform.OfPoint(boundingBoxXYZ.Min);
				double num3 = boundingBoxXYZ.Min.Z - 0.01;
				double num4 = boundingBoxXYZ.Max.Z + 0.01;
				xYZ += XYZ.BasisZ * num3;
				xYZ2 += XYZ.BasisZ * num3;
				List<CurveLoop> list = new List<CurveLoop>();
				CurveLoop curveLoop = new CurveLoop();
				list.Add(curveLoop);
				curveLoop.Append(Line.CreateBound(xYZ, xYZ2));
				curveLoop.Append(Line.CreateBound(xYZ2, xYZ2 + XYZ.BasisZ * (num4 - num3)));
				curveLoop.Append(Line.CreateBound(xYZ2 + XYZ.BasisZ * (num4 - num3), xYZ + XYZ.BasisZ * (num4 - num3)));
				curveLoop.Append(Line.CreateBound(xYZ + XYZ.BasisZ * (num4 - num3), xYZ));
				// The rectangle is swept back across the split line by the full width, as in
				// SplitCurve.
				Solid solid3 = GeometryCreationUtilities.CreateExtrusionGeometry(list, -xYZ4, num);
				if (solid3 != null)
				{
					bool flag = false;
					// flag reports whether the intersection succeeded; a false flag discards
					// whatever solid came back.
					solid2 = Sollanix.QUAMEVIK.ToolKit.Revit.BooleanOperation.Execute(solid, solid3, Sollanix.QUAMEVIK.ToolKit.Revit.BoolOper.Intersect, ref flag);
					if (!flag)
					{
						solid2 = null;
					}
				}
			}
			catch (Exception)
			{
			}
			return solid2;
		}

		/// <summary>
		/// Returns the part of solid between two plan lines through its full height. Both lines
		/// should run the same way, because the profile joins left start to left end, then right
		/// end to right start. Opposite directions give a crossed profile.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Solid SplitSolid(Solid solid, Line leftSplitLine, Line rightSplitLine)
		{
			Solid solid2 = null;
			try
			{
				if (solid == null || leftSplitLine == null || rightSplitLine == null)
				{
					return null;
				}
				// The height range is taken from the bounding box and padded by 0.01, as in the
				// other overload. Both split lines are then flattened onto the bottom of that
				// range.
				BoundingBoxXYZ boundingBoxXYZ = solid.GetBoundingBox();
				boundingBoxXYZ.Max = boundingBoxXYZ.Transform.OfPoint(boundingBoxXYZ.Max);
				boundingBoxXYZ.Min = boundingBoxXYZ.Transform.OfPoint(boundingBoxXYZ.Min);
				double num = boundingBoxXYZ.Min.Z - 0.01;
				double num2 = boundingBoxXYZ.Max.Z + 0.01;
				XYZ xYZ = new XYZ(leftSplitLine.GetEndPoint(0).X, leftSplitLine.GetEndPoint(0).Y, num);
				XYZ xYZ2 = new XYZ(leftSplitLine.GetEndPoint(1).X, leftSplitLine.GetEndPoint(1).Y, num);
				XYZ xYZ3 = new XYZ(rightSplitLine.GetEndPoint(0).X, rightSplitLine.GetEndPoint(0).Y, num);
				XYZ xYZ4 = new XYZ(rightSplitLine.GetEndPoint(1).X, rightSplitLine.GetEndPoint(1).Y, num);
				List<CurveLoop> list = new List<CurveLoop>();
				CurveLoop curveLoop = new CurveLoop();
				list.Add(curveLoop);
				// The profile order is left start, left end, right end, right start, and back. Any
				// two consecutive points that coincide make Line.CreateBound throw, and the catch
				// turns that into null.
				curveLoop.Append(Line.CreateBound(xYZ, xYZ2));
				curveLoop.Append(Line.CreateBound(xYZ2, xYZ4));
				curveLoop.Append(Line.CreateBound(xYZ4, xYZ3));
				curveLoop.Append(Line.CreateBound(xYZ3, xYZ));
				// The profile is extruded straight up by the padded height, so the prism covers
				// the solid from bottom to top.
				Solid solid3 = GeometryCreationUtilities.CreateExtrusionGeometry(list, XYZ.BasisZ, num2 - num);
				if (solid3 != null)
				{
					bool flag = false;
					solid2 = Sollanix.QUAMEVIK.ToolKit.Revit.BooleanOperation.Execute(solid, solid3, Sollanix.QUAMEVIK.ToolKit.Revit.BoolOper.Intersect, ref flag);
					if (!flag)
					{
						solid2 = null;
					}
				}
			}
			catch (Exception)
			{
			}
			return solid2;
		}
	}
}
