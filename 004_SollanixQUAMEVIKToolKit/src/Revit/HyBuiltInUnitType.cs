/*
 * Converts between the program's HyDisplayUnitType values, Revit's DisplayUnitType and text keys,
 * tells metric units apart, and gives multiplication factors between foot-based values and display
 * units. The two Parse overloads turn a Revit enum or a string into a HyDisplayUnitType. The
 * string overloads of GetFootToScale and GetToFootScale call Parse and then the enum overloads, so
 * an unrecognised string reaches the switch as UNDEFINED. Every scale method first sets its out
 * value to 1.0 and returns false for units it has no case for, so callers should test the result
 * before using the factor. The class keeps no fields, so its methods can be called in any order.
 */
using System;
using System.Runtime.CompilerServices;
using btFy13pd5uf4WC4h18;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public static class HyBuiltInUnitType
    {

        #region Operators

        /// <summary>
        /// Chooses the factor by the dimension of the source unit, not by the unit itself: every
        /// length case gets Foot2Meter, every area case SquareFoot2SquareMeter and every volume
        /// case CubicFoot2CubicMeter. Imperial and metric units are treated alike, and COUNT,
        /// KILOGRAMS, TONNES, CUSTOM and UNDEFINED fall to the default and return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean GetFootToMetricScale(HyDisplayUnitType fromDisplayUnitType, out double footToScale)
        {
            Boolean status = false;
            // Preset to 1.0 so that an unsupported unit leaves a factor that changes nothing if a
            // caller ignores the false return.
            footToScale = 1.0d;

            switch (fromDisplayUnitType)
            {
                case HyDisplayUnitType.DECIMAL_FEET:
                case HyDisplayUnitType.DECIMAL_INCHES:
                case HyDisplayUnitType.FEET_FRACTIONAL_INCHES:
                case HyDisplayUnitType.FRACTIONAL_INCHES:
                case HyDisplayUnitType.METERS:
                case HyDisplayUnitType.DECIMETERS:
                case HyDisplayUnitType.CENTIMETERS:
                case HyDisplayUnitType.MILLIMETERS:
                case HyDisplayUnitType.METERS_CENTIMETERS:
                    // For example, both CENTIMETERS and DECIMAL_INCHES land here and get the same
                    // foot-to-meter factor, so the caller receives meters and must apply any
                    // smaller metric unit itself.
                    footToScale = HyProjectConst.Foot2Meter; status = true;
                    break;

                case HyDisplayUnitType.SQUARE_FEET:
                case HyDisplayUnitType.SQUARE_INCHES:
                case HyDisplayUnitType.SQUARE_METERS:
                case HyDisplayUnitType.SQUARE_CENTIMETERS:
                case HyDisplayUnitType.SQUARE_MILLIMETERS:
                // Acres and hectares are grouped with the other areas, so they get the
                // square-foot-to-square-meter factor, not a factor into acres or hectares.
                case HyDisplayUnitType.ACRES:
                case HyDisplayUnitType.HECTARES:
                    footToScale = HyProjectConst.SquareFoot2SquareMeter; status = true;
                    break;

                case HyDisplayUnitType.CUBIC_YARDS:
                case HyDisplayUnitType.CUBIC_FEET:
                case HyDisplayUnitType.CUBIC_INCHES:
                case HyDisplayUnitType.CUBIC_METERS:
                case HyDisplayUnitType.CUBIC_CENTIMETERS:
                case HyDisplayUnitType.CUBIC_MILLIMETERS:
                // LITERS and GALLONS_US are treated as volumes here and also get the
                // cubic-foot-to-cubic-meter factor.
                case HyDisplayUnitType.LITERS:
                case HyDisplayUnitType.GALLONS_US:
                    footToScale = HyProjectConst.CubicFoot2CubicMeter; status = true;
                    break;

                default: break;
            }

            return status;
        }
        /// <summary>
        /// Parse maps null, empty or unknown text to UNDEFINED, which the enum overload rejects
        /// with false and a factor of 1.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean GetFootToScale(String unitType, out double footToScale)
        {
            return HyBuiltInUnitType.GetFootToScale(HyBuiltInUnitType.Parse(unitType), out footToScale);
        }
        /// <summary>
        /// Unlike GetFootToMetricScale, this returns the factor into the target unit itself. Only
        /// the metric units and FRACTIONAL_INCHES have cases. DECIMAL_FEET, DECIMAL_INCHES,
        /// FEET_FRACTIONAL_INCHES, METERS_CENTIMETERS, the imperial areas and volumes, ACRES,
        /// HECTARES and GALLONS_US return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean GetFootToScale(HyDisplayUnitType toDisplayUnitType, out double footToScale)
        {
            Boolean status = false;
            footToScale = 1.0d;

            switch (toDisplayUnitType)
            {
                // KILOGRAMS is scaled exactly like LITERS, and TONNES below exactly like
                // CUBIC_METERS, so the foot-based input is treated as a cubic-foot volume for
                // these mass units.
                case HyDisplayUnitType.KILOGRAMS:
                case HyDisplayUnitType.LITERS:
                    footToScale = HyProjectConst.CubicFoot2CubicDeciMeter; status = true;
                    break;

                case HyDisplayUnitType.TONNES:
                    footToScale = HyProjectConst.CubicFoot2CubicMeter; status = true;
                    break;

                case HyDisplayUnitType.FRACTIONAL_INCHES:
                    // The literal 12 is inches per foot: 2.5 feet multiplied by it gives 30
                    // inches. This is the only imperial target with a case in this method.
                    footToScale = 12.0d; status = true;
                    break;

                case HyDisplayUnitType.METERS:
                    footToScale = HyProjectConst.Foot2Meter; status = true;
                    break;

                case HyDisplayUnitType.DECIMETERS:
                    footToScale = HyProjectConst.Foot2DeciMeter; status = true;
                    break;

                case HyDisplayUnitType.CENTIMETERS:
                    footToScale = HyProjectConst.Foot2CentiMeter; status = true;
                    break;

                case HyDisplayUnitType.MILLIMETERS:
                    footToScale = HyProjectConst.Foot2MilliMeter; status = true;
                    break;

                    

                case HyDisplayUnitType.SQUARE_METERS:
                    footToScale = HyProjectConst.SquareFoot2SquareMeter; status = true;
                    break;

                case HyDisplayUnitType.SQUARE_CENTIMETERS:
                    footToScale = HyProjectConst.SquareFoot2SquareCentiMeter; status = true;
                    break;

                case HyDisplayUnitType.SQUARE_MILLIMETERS:
                    footToScale = HyProjectConst.SquareFoot2SquareMilliMeter; status = true;
                    break;



                case HyDisplayUnitType.CUBIC_METERS:
                    footToScale = HyProjectConst.CubicFoot2CubicMeter; status = true;
                    break;

                case HyDisplayUnitType.CUBIC_CENTIMETERS:
                    footToScale = HyProjectConst.CubicFoot2CubicCentiMeter; status = true;
                    break;

                case HyDisplayUnitType.CUBIC_MILLIMETERS:
                    footToScale = HyProjectConst.CubicFoot2CubicMilliMeter; status = true;
                    break;


                default: break;
            }

            return status;
        }
        /// <summary>
        /// Same path as the GetFootToScale string overload: Parse first, then the enum switch, with
        /// unknown text ending as false and 1.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean GetToFootScale(String unitType, out double toFootScale)
        {
            return HyBuiltInUnitType.GetToFootScale(HyBuiltInUnitType.Parse(unitType), out toFootScale);
        }
        /// <summary>
        /// Mirrors GetFootToScale by returning the factor from the display unit back to feet,
        /// square feet or cubic feet. KILOGRAMS and LITERS again share a factor, and TONNES again
        /// shares the cubic-meter factor. FRACTIONAL_INCHES has no case here. A value multiplied by
        /// 12 through GetFootToScale therefore gets false and 1.0 from this method, not a factor
        /// back to feet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean GetToFootScale(HyDisplayUnitType displayUnitType, out double toFootScale)
        {
            Boolean status = false;
            toFootScale = 1.0d;

            switch (displayUnitType)
            {
                case HyDisplayUnitType.KILOGRAMS:
                case HyDisplayUnitType.LITERS:
                    toFootScale = HyProjectConst.CubicDeciMeter2CubicFoot; status = true;
                    break;

                case HyDisplayUnitType.TONNES:
                    toFootScale = HyProjectConst.CubicMeter2CubicFoot; status = true;
                    break;




                // Each metric case uses the reverse-named constant of the matching GetFootToScale
                // case, such as Meter2Foot against Foot2Meter. Adding a unit to one switch without
                // the other leaves the conversion working in one direction only.
                case HyDisplayUnitType.METERS:
                    toFootScale = HyProjectConst.Meter2Foot; status = true;
                    break;

                case HyDisplayUnitType.DECIMETERS:
                    toFootScale = HyProjectConst.DeciMeter2Foot; status = true;
                    break;

                case HyDisplayUnitType.CENTIMETERS:
                    toFootScale = HyProjectConst.CentiMeter2Foot; status = true;
                    break;

                case HyDisplayUnitType.MILLIMETERS:
                    toFootScale = HyProjectConst.MilliMeter2Foot; status = true;
                    break;




                case HyDisplayUnitType.SQUARE_METERS:
                    toFootScale = HyProjectConst.SquareMeter2SquareFoot; status = true;
                    break;

                case HyDisplayUnitType.SQUARE_CENTIMETERS:
                    toFootScale = HyProjectConst.SquareCentiMeter2SquareFoot; status = true;
                    break;

                case HyDisplayUnitType.SQUARE_MILLIMETERS:
                    toFootScale = HyProjectConst.SquareMilliMeter2SquareFoot; status = true;
                    break;




                case HyDisplayUnitType.CUBIC_METERS:
                    toFootScale = HyProjectConst.CubicMeter2CubicFoot; status = true;
                    break;

                case HyDisplayUnitType.CUBIC_CENTIMETERS:
                    toFootScale = HyProjectConst.CubicCentiMeter2CubicFoot; status = true;
                    break;

                case HyDisplayUnitType.CUBIC_MILLIMETERS:
                    toFootScale = HyProjectConst.CubicMilliMeter2CubicFoot; status = true;
                    break;

                default: break;
            }

            return status;
        }

        #endregion
        #region Unit types

        /// <summary>
        /// Returns TRUE if the specified DisplayUnitType is metric.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsMetric(HyDisplayUnitType displayUnitType)
        {
            Boolean status = false;

            // The metric set includes METERS_CENTIMETERS, which neither GetFootToScale nor
            // GetToFootScale handles, so a true result here does not mean a foot factor will be
            // found. COUNT, CUSTOM, UNDEFINED and every imperial unit return false.
            switch (displayUnitType)
            {
                case HyDisplayUnitType.KILOGRAMS:
                case HyDisplayUnitType.TONNES:
                case HyDisplayUnitType.METERS:
                case HyDisplayUnitType.DECIMETERS:
                case HyDisplayUnitType.CENTIMETERS:
                case HyDisplayUnitType.MILLIMETERS:
                case HyDisplayUnitType.METERS_CENTIMETERS:
                case HyDisplayUnitType.SQUARE_METERS:
                case HyDisplayUnitType.SQUARE_CENTIMETERS:
                case HyDisplayUnitType.SQUARE_MILLIMETERS:
                case HyDisplayUnitType.CUBIC_METERS:
                case HyDisplayUnitType.CUBIC_CENTIMETERS:
                case HyDisplayUnitType.CUBIC_MILLIMETERS:
                case HyDisplayUnitType.LITERS:
                    status = true;
                    break;

                default: break;
            }

            return status;
        }
        
        #endregion

        #region Parse/ToString

        /// <summary>
        /// Maps a Revit DisplayUnitType to the program's enum by its numeric value. Revit units
        /// without a case return UNDEFINED. No case produces COUNT, KILOGRAMS, TONNES or CUSTOM, so
        /// this overload never yields them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyDisplayUnitType Parse(Autodesk.Revit.DB.DisplayUnitType displayUnitType)
        {
            HyDisplayUnitType data = HyDisplayUnitType.UNDEFINED;

            // Casting the input and each named Revit member to Int32 keeps the match on numeric
            // values. The case constants must stay distinct, because C# rejects duplicate case
            // labels at compile time.
            switch ((Int32)displayUnitType)
            {
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_METERS: data = HyDisplayUnitType.METERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CENTIMETERS: data = HyDisplayUnitType.CENTIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_MILLIMETERS: data = HyDisplayUnitType.MILLIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_DECIMAL_FEET: data = HyDisplayUnitType.DECIMAL_FEET; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES: data = HyDisplayUnitType.FEET_FRACTIONAL_INCHES; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_FRACTIONAL_INCHES: data = HyDisplayUnitType.FRACTIONAL_INCHES; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_DECIMAL_INCHES: data = HyDisplayUnitType.DECIMAL_INCHES; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_ACRES: data = HyDisplayUnitType.ACRES; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_HECTARES: data = HyDisplayUnitType.HECTARES; break;




                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_METERS_CENTIMETERS: data = HyDisplayUnitType.METERS_CENTIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_YARDS: data = HyDisplayUnitType.CUBIC_YARDS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_FEET: data = HyDisplayUnitType.SQUARE_FEET; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_METERS: data = HyDisplayUnitType.SQUARE_METERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_FEET: data = HyDisplayUnitType.CUBIC_FEET; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_METERS: data = HyDisplayUnitType.CUBIC_METERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_INCHES: data = HyDisplayUnitType.SQUARE_INCHES; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_CENTIMETERS: data = HyDisplayUnitType.SQUARE_CENTIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_SQUARE_MILLIMETERS: data = HyDisplayUnitType.SQUARE_MILLIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_INCHES: data = HyDisplayUnitType.CUBIC_INCHES; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_CENTIMETERS: data = HyDisplayUnitType.CUBIC_CENTIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_CUBIC_MILLIMETERS: data = HyDisplayUnitType.CUBIC_MILLIMETERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_LITERS: data = HyDisplayUnitType.LITERS; break;
                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_GALLONS_US: data = HyDisplayUnitType.GALLONS_US; break;




                case (Int32)Autodesk.Revit.DB.DisplayUnitType.DUT_DECIMETERS: data = HyDisplayUnitType.DECIMETERS; break;

                default:
                    data = HyDisplayUnitType.UNDEFINED; break;
            }

            return data;
        }
        /// <summary>
        /// Maps text to a unit through a chain of equality tests against strings fetched by integer
        /// key from kgbOBx7BanbFa22Hp9.ol99ukmDA. ToString uses the same lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyDisplayUnitType Parse(String unitType)
        {
            HyDisplayUnitType data = HyDisplayUnitType.UNDEFINED;

            // Null or empty input skips the lookups entirely, so ToLower is never called on null
            // and the result stays UNDEFINED.
            if (!String.IsNullOrEmpty(unitType))
            {
                // The parameterless ToLower uses the current culture's rules, and == then compares
                // ordinally. A stored entry that holds characters ToLower would change can
                // therefore never match.
                String value = unitType.ToLower();

                // The tests run in order and stop at the first match. Several units are reached
                // from two keys, for example COUNT from 11064 and 11074 and SQUARE_INCHES from
                // 11152 and 11162, and likewise for the metric square and cubic units and
                // CUBIC_INCHES. An alias needs its own branch. FRACTIONAL_INCHES,
                // METERS_CENTIMETERS and UNDEFINED have no branch, so only text that matches
                // nothing yields UNDEFINED, and no text yields the other two.
                if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11064)) { data = HyDisplayUnitType.COUNT; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11074)) { data = HyDisplayUnitType.COUNT; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11086)) { data = HyDisplayUnitType.KILOGRAMS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11094)) { data = HyDisplayUnitType.TONNES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(7416)) { data = HyDisplayUnitType.DECIMAL_FEET; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11100)) { data = HyDisplayUnitType.DECIMAL_INCHES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11106)) { data = HyDisplayUnitType.FEET_FRACTIONAL_INCHES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11114)) { data = HyDisplayUnitType.METERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11120)) { data = HyDisplayUnitType.DECIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11128)) { data = HyDisplayUnitType.CENTIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11136)) { data = HyDisplayUnitType.MILLIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11144)) { data = HyDisplayUnitType.SQUARE_FEET; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11152)) { data = HyDisplayUnitType.SQUARE_INCHES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11162)) { data = HyDisplayUnitType.SQUARE_INCHES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11172)) { data = HyDisplayUnitType.SQUARE_METERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11180)) { data = HyDisplayUnitType.SQUARE_METERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11188)) { data = HyDisplayUnitType.SQUARE_CENTIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11198)) { data = HyDisplayUnitType.SQUARE_CENTIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11208)) { data = HyDisplayUnitType.SQUARE_MILLIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11218)) { data = HyDisplayUnitType.SQUARE_MILLIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11228)) { data = HyDisplayUnitType.ACRES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11242)) { data = HyDisplayUnitType.HECTARES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11260)) { data = HyDisplayUnitType.CUBIC_YARDS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11268)) { data = HyDisplayUnitType.CUBIC_FEET; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11276)) { data = HyDisplayUnitType.CUBIC_INCHES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11286)) { data = HyDisplayUnitType.CUBIC_INCHES; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11296)) { data = HyDisplayUnitType.CUBIC_METERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11304)) { data = HyDisplayUnitType.CUBIC_METERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11312)) { data = HyDisplayUnitType.CUBIC_CENTIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11322)) { data = HyDisplayUnitType.CUBIC_CENTIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11332)) { data = HyDisplayUnitType.CUBIC_MILLIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11342)) { data = HyDisplayUnitType.CUBIC_MILLIMETERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11352)) { data = HyDisplayUnitType.LITERS; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11358)) { data = HyDisplayUnitType.GALLONS_US; }
                else if (value == kgbOBx7BanbFa22Hp9.ol99ukmDA(11368)) { data = HyDisplayUnitType.CUSTOM; }
            }

            return data;
        }
        /// <summary>
        /// Returns the text for a unit from the same keyed lookup that Parse compares against. It
        /// returns null for UNDEFINED and for any value without a case, so callers must handle null
        /// before using the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToString(HyDisplayUnitType rsDisplayUnitType)
        {
            String info = null;

            switch (rsDisplayUnitType)
            {
                case HyDisplayUnitType.COUNT: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11064); break;
                case HyDisplayUnitType.KILOGRAMS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11086); break;
                case HyDisplayUnitType.TONNES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11094); break;

                case HyDisplayUnitType.DECIMAL_FEET: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(7416); break;
                case HyDisplayUnitType.DECIMAL_INCHES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11100); break;
                case HyDisplayUnitType.FEET_FRACTIONAL_INCHES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11106); break;
                // FRACTIONAL_INCHES reuses DECIMAL_INCHES's key 11100, and METERS_CENTIMETERS
                // below reuses METERS's key 11114. Since Parse has no branch for either, parsing
                // the returned text can never give back FRACTIONAL_INCHES or METERS_CENTIMETERS.
                case HyDisplayUnitType.FRACTIONAL_INCHES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11100); break;
                case HyDisplayUnitType.METERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11114); break;
                case HyDisplayUnitType.DECIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11120); break;
                case HyDisplayUnitType.CENTIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11128); break;
                case HyDisplayUnitType.MILLIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11136); break;
                case HyDisplayUnitType.METERS_CENTIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11114); break;

                // SQUARE_FEET, CUBIC_YARDS, CUBIC_FEET and LITERS use keys 11384, 11392, 11400 and
                // 11408, which are not among the keys Parse tests. Apart from these and the two
                // reused keys above, each unit here uses the first key of its own Parse branch.
                case HyDisplayUnitType.SQUARE_FEET: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11384); break;
                case HyDisplayUnitType.SQUARE_INCHES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11152); break;
                case HyDisplayUnitType.SQUARE_METERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11172); break;
                case HyDisplayUnitType.SQUARE_CENTIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11188); break;
                case HyDisplayUnitType.SQUARE_MILLIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11208); break;
                case HyDisplayUnitType.ACRES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11228); break;
                case HyDisplayUnitType.HECTARES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11242); break;

                case HyDisplayUnitType.CUBIC_YARDS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11392); break;
                case HyDisplayUnitType.CUBIC_FEET: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11400); break;
                case HyDisplayUnitType.CUBIC_INCHES: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11276); break;
                case HyDisplayUnitType.CUBIC_METERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11296); break;
                case HyDisplayUnitType.CUBIC_CENTIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11312); break;
                case HyDisplayUnitType.CUBIC_MILLIMETERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11332); break;
                case HyDisplayUnitType.LITERS: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11408); break;
                case HyDisplayUnitType.GALLONS_US: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11358); break;

                case HyDisplayUnitType.CUSTOM: info = kgbOBx7BanbFa22Hp9.ol99ukmDA(11368); break;
                // UNDEFINED is listed only to make it explicit; it leaves info null exactly as the
                // default does.
                case HyDisplayUnitType.UNDEFINED: break;
                default: break;
            }

            return info;
        }

        #endregion
    }
}
