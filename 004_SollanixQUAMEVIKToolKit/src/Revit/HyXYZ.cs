/*
 * Compares Revit XYZ values in three ways: a tolerant ordering, a tolerant equality test, and a
 * parallel test that also accepts opposite directions.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class HyXYZ
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CompareXyz(XYZ xyz0, XYZ xyz1)
        {
            // Orders by X, then Y, then Z. A later coordinate decides only when the earlier ones
            // compare as 0 within this tolerance of 0.001.
            double nPrecision = 0.001;
            int nRes = MathCalcFunc.CompareValue(xyz0.X, xyz1.X, nPrecision);
            if (nRes == 0)
            {
                int nResY = MathCalcFunc.CompareValue(xyz0.Y, xyz1.Y, nPrecision);
                if (nResY == 0)
                    return MathCalcFunc.CompareValue(xyz0.Z, xyz1.Z, nPrecision);
                else
                    return nResY;
            }
            else
                return nRes;
        }
        /// <summary>
        /// 判断是否相等
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqual(XYZ pt1, XYZ pt2)
        {
            bool isEqual = false;
            // Null on either side gives false instead of an exception.
            if (pt1 != null && pt2 != null)
            {
                // Uses Revit's own default tolerance, not the 0.001 used by CompareXyz, so the two
                // methods can disagree on near-equal points.
                isEqual = pt1.IsAlmostEqualTo(pt2);
            }

            return isEqual;
        }

        /// <summary>
        /// 方向是否平行(这里的方向是归一化了的)
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsParallel(XYZ vector1, XYZ vector2)
        {
            bool isParallel = false;
            if (vector1 != null && vector2 != null)
            {
                // AngleTo returns an angle between 0 and π. Parallel therefore means within 1e-6
                // radians of 0, the same direction, or of π, the opposite direction.
                double angle = vector1.AngleTo(vector2);
                if (System.Math.Abs(angle) < 0.000001 || System.Math.Abs(angle - HyProjectConst.PI) < 0.000001)
                {
                    isParallel = true;
                }
            }

            return isParallel;
        }
    }
}
