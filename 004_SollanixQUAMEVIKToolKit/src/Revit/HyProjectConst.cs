/*
 * Conversion factors between Revit's feet and metric lengths, areas and volumes, each a static
 * getter that recomputes its value on every call. Everything derives from two bases: Foot2Meter
 * (0.3048) and Meter2Foot, its reciprocal. Length factors scale these bases by powers of ten, and
 * area and volume factors are the matching length factor squared or cubed. A factor named A2B
 * converts by multiplication: a value in A times the factor gives the value in B.
 */
using Autofac;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class HyProjectConst
    {
        /// <summary>
        /// 厘米转英尺(厘米)
        /// </summary>
        public static double CentiMeter2Foot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 0.0328084, so 100 cm times this gives about 3.28 ft.
                return HyProjectConst.Meter2Foot / 100.0;
            }
        }

        /// <summary>
        /// 立方厘米转立方英尺(立方厘米)
        /// </summary>
        public static double CubicCentiMeter2CubicFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Cubes the centimetre factor: one cubic centimetre is about 3.531467e-5 cubic
                // feet.
                return HyProjectConst.CentiMeter2Foot * HyProjectConst.CentiMeter2Foot * HyProjectConst.CentiMeter2Foot;
            }
        }

        /// <summary>
        /// 立方分米转立方英尺(立方分米)
        /// </summary>
        public static double CubicDeciMeter2CubicFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Cubes the decimetre factor 0.328084, giving about 0.03531467 cubic feet per
                // cubic decimetre.
                return HyProjectConst.DeciMeter2Foot * HyProjectConst.DeciMeter2Foot * HyProjectConst.DeciMeter2Foot;
            }
        }

        /// <summary>
        /// Revit内参需要CubicFoot参与运算
        /// </summary>
        public static double CubicFoot2CubicCentiMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 30.48 cubed gives about 28316.85 cubic centimetres per cubic foot.
                return HyProjectConst.Foot2CentiMeter * HyProjectConst.Foot2CentiMeter * HyProjectConst.Foot2CentiMeter;
            }
        }

        /// <summary>
        /// Revit内参需要CubicFoot参与运算
        /// </summary>
        public static double CubicFoot2CubicDeciMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 3.048 cubed gives about 28.3168 cubic decimetres per cubic foot.
                return HyProjectConst.Foot2DeciMeter * HyProjectConst.Foot2DeciMeter * HyProjectConst.Foot2DeciMeter;
            }
        }

        /// <summary>
        /// Revit内参需要CubicFoot参与运算
        /// </summary>
        public static double CubicFoot2CubicMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 0.3048 cubed gives about 0.0283168 cubic metres per cubic foot.
                return HyProjectConst.Foot2Meter * HyProjectConst.Foot2Meter * HyProjectConst.Foot2Meter;
            }
        }

        /// <summary>
        /// Revit内参需要CubicFoot参与运算
        /// </summary>
        public static double CubicFoot2CubicMilliMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 304.8 cubed gives about 28316846.6 cubic millimetres per cubic foot.
                return HyProjectConst.Foot2MilliMeter * HyProjectConst.Foot2MilliMeter * HyProjectConst.Foot2MilliMeter;
            }
        }

        /// <summary>
        /// 立方米转立方英尺
        /// </summary>
        public static double CubicMeter2CubicFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 3.2808399 cubed gives about 35.31467 cubic feet per cubic metre.
                return HyProjectConst.Meter2Foot * HyProjectConst.Meter2Foot * HyProjectConst.Meter2Foot;
            }
        }

        /// <summary>
        /// 立方毫米转立方英尺
        /// </summary>
        public static double CubicMilliMeter2CubicFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Cubes about 0.00328084, giving about 3.531467e-8 cubic feet per cubic
                // millimetre.
                return HyProjectConst.MilliMeter2Foot * HyProjectConst.MilliMeter2Foot * HyProjectConst.MilliMeter2Foot;
            }
        }

        /// <summary>
        /// 分米转英尺(分米)
        /// </summary>
        public static double DeciMeter2Foot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 0.328084 feet per decimetre.
                return HyProjectConst.Meter2Foot / 10.0;
            }
        }

        public static double Foot2CentiMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 30.48 centimetres per foot.
                return HyProjectConst.Foot2Meter * 100.0;
            }
        }

        public static double Foot2DeciMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 3.048 decimetres per foot.
                return HyProjectConst.Foot2Meter * 10.0;

            }
        }

        public static double Foot2Meter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // All foot-to-metric factors scale from this base.
                return 0.3048;
            }
        }

        public static double Foot2MilliMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 304.8 millimetres per foot.
                return HyProjectConst.Foot2Meter * 1000.0;
            }
        }

        /// <summary>
        /// 米转英尺(米)
        /// </summary>
        public static double Meter2Foot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Equals 1 / 0.3048, so Foot2Meter times Meter2Foot is 1 up to rounding. The two
                // bases must stay reciprocal, or conversions there and back drift.
                return 3.2808398950131235;
            }
        }

        /// <summary>
        /// 毫米转英尺(毫米)
        /// </summary>
        public static double MilliMeter2Foot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 0.00328084 feet per millimetre.
                return HyProjectConst.Meter2Foot / 1000.0;
            }
        }

        /// <summary>
        /// Pi
        /// </summary>
        public static double PI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Same value as Math.PI. HyXYZ.IsParallel uses it to recognise opposite
                // directions.
                return 3.141592653589793;
            }
        }

        /// <summary>
        /// 平方厘米转平方英尺
        /// </summary>
        public static double SquareCentiMeter2SquareFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 0.001076391 square feet per square centimetre.
                return HyProjectConst.CentiMeter2Foot * HyProjectConst.CentiMeter2Foot;
            }
        }

        /// <summary>
        /// 平方分米转平方英尺
        /// </summary>
        public static double SquareDeciMeter2SquareFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 0.1076391 square feet per square decimetre.
                return HyProjectConst.DeciMeter2Foot * HyProjectConst.DeciMeter2Foot;
            }
        }

        /// <summary>
        /// Revit内参需要SquareFoot参与运算
        /// </summary>
        public static double SquareFoot2SquareCentiMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 929.0304 square centimetres per square foot.
                return HyProjectConst.Foot2CentiMeter * HyProjectConst.Foot2CentiMeter;
            }
        }

        /// <summary>
        /// Revit内参需要SquareFoot参与运算
        /// </summary>
        public static double SquareFoot2SquareDeciMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 9.290304 square decimetres per square foot.
                return HyProjectConst.Foot2DeciMeter * HyProjectConst.Foot2DeciMeter;
            }
        }

        /// <summary>
        /// Revit内参需要SquareFoot参与运算
        /// </summary>
        public static double SquareFoot2SquareMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 0.09290304 square metres per square foot.
                return HyProjectConst.Foot2Meter * HyProjectConst.Foot2Meter;
            }
        }

        /// <summary>
        /// Revit内参需要SquareFoot参与运算
        /// </summary>
        public static double SquareFoot2SquareMilliMeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to 92903.04 square millimetres per square foot.
                return HyProjectConst.Foot2MilliMeter * HyProjectConst.Foot2MilliMeter;
            }
        }

        /// <summary>
        /// 平方米转平方英尺
        /// </summary>
        public static double SquareMeter2SquareFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 10.76391 square feet per square metre.
                return HyProjectConst.Meter2Foot * HyProjectConst.Meter2Foot;
            }
        }

        /// <summary>
        /// 平方毫米转平方英尺
        /// </summary>
        public static double SquareMilliMeter2SquareFoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluates to about 1.076391e-5 square feet per square millimetre.
                return HyProjectConst.MilliMeter2Foot * HyProjectConst.MilliMeter2Foot;
            }
        }
    }
}
