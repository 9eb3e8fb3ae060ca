/*
 * Shared numeric constants for the geometry code: math constants, angle conversion factors and
 * small thresholds such as ZERO, which GeomBoundingbox2 uses to decide whether a box has area.
 */
using System;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomUtil
    {
        public const double A_E = 2.718281828459045;

        public static double A_LN10;

        public static double A_LN2;

        public const double A_PI = 3.141592653589793;

        public const double DOUBLEMAX = 1.7976931348623157E+308;

        public const double DOUBLEMIN = 2.2250738585072014E-308;

        public const double EPS = 9.999999747378752E-05;

        public const double EPS3 = 0.0010000000474974513;

        public const double EPS4 = 9.999999747378752E-05;

        public const double HALF_PI = 1.5707963267948966;

        public const double TO_DEG = 57.29577951308232;

        public const double TO_RAD = 0.017453292519943295;

        public const double TWO_PI = 6.283185307179586;

        public const double ZERO = 9.999999747378752E-06;

        public GeomUtil()
        {
        }

        /// <summary>
        /// The two logarithms are not compile-time constants, so the static constructor fills them
        /// in before the class is first used.
        /// </summary>
        static GeomUtil()
        {
            A_LN10 = Math.Log(10);
            A_LN2 = Math.Log(2);
        }
    }
}
