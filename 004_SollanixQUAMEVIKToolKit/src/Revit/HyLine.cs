/*
 * Null-tolerant helpers for Revit curves: reversing a curve, testing lines for parallelism,
 * copying a line or arc with an offset and optional reversal, and shrinking an arc toward its
 * centre. Parallel tests pass line directions to HyXYZ.IsParallel, so opposite directions count as
 * parallel. Arcs are rebuilt from three tessellation points: the first, the last, and the middle
 * one as the point the new arc passes through. Unsupported or null inputs give null, and errors
 * while building an indented arc are swallowed.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public static class HyLine
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve CreateReversed(Curve curve)
        {
            if(curve == null)
            {
                return null;
            }

            return curve.CreateReversed();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsParallel(Line line1, Line line2)
        {
            bool isParallel = false;
            // Only line2's direction is taken here; line1's direction is read in the overload
            // below.
            if (line1 != null && line2 != null)
            {
                isParallel = HyLine.IsParallel(line1, line2.Direction);
            }

            return isParallel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsParallel(Line line, XYZ direction)
        {
            bool isParallel = false;
            if (line != null && line.Direction != null && direction != null)
            {
                isParallel = HyXYZ.IsParallel(line.Direction, direction);
            }

            return isParallel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve Clone(this Curve srCurve, XYZ offset, bool reverse)
        {
            XYZ double_offset = null;
            // A null offset means the copy is not shifted.
            if (offset == null)
            {
                double_offset = XYZ.Zero;
            }
            else
            {
                double_offset = new XYZ(offset.X, offset.Y, offset.Z);
            }

            Curve curve = null;
            // A null curve, or any curve other than a Line or Arc, skips both branches and returns
            // null.
            if (srCurve is Line)
            {
                Line sourceCurve = srCurve as Line;
                if (reverse)
                {
                    // Reversing swaps the end points, so the copy runs from the old end to the old
                    // start, both shifted by the offset.
                    curve = Line.CreateBound(sourceCurve.GetEndPoint(1) + double_offset, sourceCurve.GetEndPoint(0) + double_offset);
                }
                else
                {
                    curve = Line.CreateBound(sourceCurve.GetEndPoint(0) + double_offset, sourceCurve.GetEndPoint(1) + double_offset);
                }
            }
            else if (srCurve is Arc)
            {
                Arc source = srCurve as Arc;
                // The middle tessellation point lies on the arc between its ends. Arc.Create takes
                // it as the third argument, which fixes which side the arc bulges toward.
                IList<XYZ> tessellatePoints = source.Tessellate();
                if (reverse)
                {
                    curve = Arc.Create(tessellatePoints[tessellatePoints.Count - 1] + double_offset, tessellatePoints[0] + double_offset, tessellatePoints[tessellatePoints.Count / 2] + double_offset);
                }
                else
                {
                    curve = Arc.Create(tessellatePoints[0] + double_offset, tessellatePoints[tessellatePoints.Count - 1] + double_offset, tessellatePoints[tessellatePoints.Count / 2] + double_offset);
                }
            }

            return curve;
        }
        /// <summary>
        /// 内缩弧
        /// </summary>
        /// <param name="oriArc"></param>
        /// <param name="indentDist"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Arc ArcExt_Indent(this Arc oriArc, double indentDist)
        {
            if(oriArc == null)
            {
                return null;
            }

            // The start, end and middle tessellation points define the arc; each is then moved
            // along its own radius.
            IList<XYZ> tpts = oriArc.Tessellate();
            XYZ pt_s = tpts[0];
            XYZ pt_e = tpts[tpts.Count - 1];
            XYZ pt_m = tpts[tpts.Count / 2];
            Arc newArc = null;
            // Each point moves indentDist toward the centre, so the radius shrinks by indentDist.
            // For example, radius 10 with indentDist 2 gives radius 8, and a negative distance
            // enlarges the arc instead.
            try
            {
                //计算新的两端点和中心点
                pt_s = (oriArc.Center - pt_s).Normalize() * indentDist + pt_s;
                pt_e = (oriArc.Center - pt_e).Normalize() * indentDist + pt_e;
                pt_m = (oriArc.Center - pt_m).Normalize() * indentDist + pt_m;
                // Any exception from building the arc is swallowed and null is returned. This
                // happens, for example, when indentDist equals the radius and all three points
                // land on the centre.
                newArc = Arc.Create(pt_s, pt_e, pt_m);

            }
            catch (Exception) { }

            return newArc;
        }
    }
}
