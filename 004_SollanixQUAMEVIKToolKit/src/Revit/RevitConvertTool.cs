/*
 * Converts lengths between Revit's internal unit, decimal feet, and a chosen DisplayUnitType. Each
 * unit is turned into a ratio of units per foot, and the value is multiplied by that ratio going
 * out of internal units or divided by it coming back in.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

// ReSharper disable once CheckNamespace
namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 内部单位转换
    /// </summary>
    public static class RevitConvertTool
    {
        /// <summary>
        /// 将revit内部单位转换
        /// </summary>
        /// <param name="to">转换为的单位</param>
        /// <param name="value">要转换的内部单位的值</param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static double CovertFromApi(DisplayUnitType to, double value)
        {
            // Multiplies by the units-per-foot ratio. For example, 2 internal feet to
            // DUT_DECIMAL_INCHES gives 2 × 12 = 24.
            return value * ImperialDutRatio(to);
        }
        /// <summary>
        /// 将其他单位转换成内部单位
        /// </summary>
        /// <param name="value">要转换的值</param>
        /// <param name="from">要转换的值的单位</param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static double CovertToApi(double value, DisplayUnitType from)
        {
            // Divides by the same ratio, so 609.6 mm becomes 609.6 / 304.8 = 2 ft.
            return value / ImperialDutRatio(from);
        }
        /// <summary>
        /// 查找换算的值
        /// </summary>
        /// <param name="dut">源的单位</param>
        /// <returns>换算的比例</returns>

        [MethodImpl(MethodImplOptions.NoInlining)] 
        private static  double ImperialDutRatio(DisplayUnitType dut)
        {
            // Units not listed fall to the default ratio of 1.0, so their values pass through
            // unconverted.
            switch (dut)
            {
                case DisplayUnitType.DUT_DECIMAL_FEET:
                    return 1.0;
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES:
                    return 1.0;
                case DisplayUnitType.DUT_DECIMAL_INCHES:
                    return 12.0;
                case DisplayUnitType.DUT_FRACTIONAL_INCHES:
                    return 12.0;
                case DisplayUnitType.DUT_METERS:
                    return HyProjectConst.Foot2Meter;
                case DisplayUnitType.DUT_CENTIMETERS:
                    return HyProjectConst.Foot2CentiMeter;
                case DisplayUnitType.DUT_MILLIMETERS:
                    return HyProjectConst.Foot2MilliMeter;
                // The combined meters-and-centimeters unit uses the plain meter ratio.
                case DisplayUnitType.DUT_METERS_CENTIMETERS:
                    return HyProjectConst.Foot2Meter;
                default:
                    return 1.0;
            }
        }
    }
}
