// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.UnitUtils, conversions between display units and Revit's internal
// units (feet, square feet, cubic feet).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public static class UnitUtils
    {
        private const double Foot = 0.3048;

        /// <summary>How many of the display unit make one internal unit.</summary>
        private static readonly Dictionary<DisplayUnitType, double> PerInternal = new Dictionary<DisplayUnitType, double>
        {
            [DisplayUnitType.DUT_METERS] = Foot,
            [DisplayUnitType.DUT_METERS_CENTIMETERS] = Foot,
            [DisplayUnitType.DUT_DECIMETERS] = Foot * 10,
            [DisplayUnitType.DUT_CENTIMETERS] = Foot * 100,
            [DisplayUnitType.DUT_MILLIMETERS] = Foot * 1000,
            [DisplayUnitType.DUT_DECIMAL_FEET] = 1,
            [DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES] = 1,
            [DisplayUnitType.DUT_DECIMAL_INCHES] = 12,
            [DisplayUnitType.DUT_FRACTIONAL_INCHES] = 12,
            [DisplayUnitType.DUT_SQUARE_FEET] = 1,
            [DisplayUnitType.DUT_SQUARE_INCHES] = 144,
            [DisplayUnitType.DUT_SQUARE_METERS] = Foot * Foot,
            [DisplayUnitType.DUT_SQUARE_CENTIMETERS] = Foot * Foot * 1e4,
            [DisplayUnitType.DUT_SQUARE_MILLIMETERS] = Foot * Foot * 1e6,
            [DisplayUnitType.DUT_ACRES] = 1.0 / 43560,
            [DisplayUnitType.DUT_HECTARES] = Foot * Foot / 1e4,
            [DisplayUnitType.DUT_CUBIC_FEET] = 1,
            [DisplayUnitType.DUT_CUBIC_INCHES] = 1728,
            [DisplayUnitType.DUT_CUBIC_YARDS] = 1.0 / 27,
            [DisplayUnitType.DUT_CUBIC_METERS] = Foot * Foot * Foot,
            [DisplayUnitType.DUT_CUBIC_CENTIMETERS] = Foot * Foot * Foot * 1e6,
            [DisplayUnitType.DUT_CUBIC_MILLIMETERS] = Foot * Foot * Foot * 1e9,
            [DisplayUnitType.DUT_LITERS] = Foot * Foot * Foot * 1e3,
            [DisplayUnitType.DUT_GALLONS_US] = Foot * Foot * Foot * 1e3 / 3.785411784,
        };

        /// <summary>
        /// Any unit not in this table throws ArgumentException in this stub, while Revit also
        /// converts its other valid display units.
        /// </summary>
        private static double Factor(DisplayUnitType unit) =>
            PerInternal.TryGetValue(unit, out double f) ? f : throw new Autodesk.Revit.Exceptions.ArgumentException("The unit is not supported.");

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => value / Factor(displayUnit);
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit) => value * Factor(displayUnit);
    }
}
