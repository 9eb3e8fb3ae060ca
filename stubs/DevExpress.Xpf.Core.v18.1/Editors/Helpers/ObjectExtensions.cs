// Stand-in for DevExpress.Xpf.Editors.Helpers: the TryConvertToDouble extension, an editor value read as a number.
using System;
using System.Globalization;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as a number; 0 when it is empty or not a number.
        /// </summary>
        public static double TryConvertToDouble(this object value)
        {
            if (value == null || value is DBNull)
                return 0;
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
                catch (Exception) { return 0; }
            }
            return double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : 0;
        }
    }
}
