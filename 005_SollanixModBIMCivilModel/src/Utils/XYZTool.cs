/*
 * Point helpers on Revit XYZ values: tolerance-based ordering of points coordinate by coordinate
 * in either direction, in-place removal of neighbouring near-duplicate points from a list,
 * rotation of a point about an axis through a given origin, and a distance-based equality test.
 * The methods are static and independent of each other.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Autodesk.Revit.DB.Structure;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class XYZTool
    {
        /// <summary>
        /// 比较两个XYZ 如果X>Y则返回-1 否则返回1 如果相等则返回0
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CompareXYZ(XYZ item1, XYZ item2)
        {
            // Points are ordered by X, then by Y on a tie, then by Z, each compared within 0.001,
            // so (1, 5, 0) and (1.0005, 2, 0) are decided by Y.
            int compareX = MathCalcFunc.CompareValue(item1.X, item2.X, 0.001); // 保证X方向的
            if (compareX == 0)
            {
                compareX = MathCalcFunc.CompareValue(item1.Y, item2.Y, 0.001); // Y方向的
            }
            if (compareX == 0)
            {
                compareX = MathCalcFunc.CompareValue(item1.Z, item2.Z, 0.001); // Z方向的
            }
            return compareX;
        }

        /// <summary>
        /// 比较两个XYZ 如果X>Y则返回1 否则返回-1 如果相等则返回0
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CompareXYZDesc(XYZ item1, XYZ item2)
        {
            // Swapping the arguments gives the reverse of CompareXYZ's order, with the same tie
            // rules and tolerance.
            int compareX = MathCalcFunc.CompareValue(item2.X, item1.X, 0.001);// 保证X方向的
            if (compareX == 0)
            {
                compareX = MathCalcFunc.CompareValue(item2.Y, item1.Y, 0.001); // Y方向的
            }
            if (compareX == 0)
            {
                compareX = MathCalcFunc.CompareValue(item2.Z, item1.Z, 0.001); // Z方向的
            }
            return compareX;
        }

        /// <summary>
        /// 剔除重复的点
        /// </summary>
        /// <param name="pointList"></param>
        /// <param name="dev"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSamePoint(List<XYZ> pointList, double dev)
        {
            XYZ last = null;
            // The list is walked from the end and each point is compared with the one after it, so
            // a removal never shifts the indexes still to visit and the earlier point of a close
            // pair is kept: [A, B, B'] with B' within dev of B becomes [A, B]. Only neighbours are
            // compared, so duplicates that are not adjacent all stay.
            for (int i = pointList.Count - 1; i >= 0; i--)
            {
                XYZ now = pointList[i];
                if (last == null)
                {
                    last = now;
                    continue;
                }
                if (MathCalcFunc.SameValue(last.DistanceTo(now), 0, dev)) pointList.Remove(last);
                last = now;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ RotateAt(XYZ point, XYZ axis, XYZ origin, double angle)
        {
            // A zero axis, within 0.0001, defines no rotation, so a new copy of the point is
            // returned unchanged; otherwise the point turns by angle in radians about the axis
            // through origin.
            if (axis.IsAlmostEqualTo(XYZ.Zero, 0.0001))
            {
                return new XYZ(point.X, point.Y, point.Z);
            }
            else
            {
                Transform transform = Transform.CreateRotationAtPoint(axis, angle, origin);
                return transform.OfPoint(point);
            }
        }

        /// <summary>
        /// 两点是否相同
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SamePoint(XYZ point1, XYZ point2, double tolerance)
        {
            // Points match when their distance is within tolerance of zero.
            return MathCalcFunc.SameValue(point1.DistanceTo(point2), 0, tolerance);
        }
    }
}
