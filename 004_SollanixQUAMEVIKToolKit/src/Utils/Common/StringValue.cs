/*
 * Static helpers for parsing, joining, comparing and cleaning strings. Most methods treat null and
 * empty alike and return a fallback instead of throwing: NaN for double and float, -1 for int, 0
 * for ushort, and null for string or list results. The ref overloads leave the caller's variable
 * untouched on failure, so callers preset a default. The license-code helpers convert between a
 * raw string and six-character groups. Numeric parsing passes no format provider and so follows
 * the current culture.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    ///     string value verification and process implementation class
    /// </summary>
    public static class StringValue
    {
        #region  Methods

        /// <summary>
        /// The separator is added only when value is non-empty: Add("a", "b", ",") gives "a,b", and
        /// Add(null, "b", ",") gives "b". valueAdd is not checked, so Add("a", "", ",") gives "a,".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Add(string value, string valueAdd, string separator)
        {
            return (!String.IsNullOrEmpty(value))
                       ? (value + separator + valueAdd)
                       : valueAdd;
        }

        /// <summary>
        /// Returns null for null, empty, or any text Boolean.TryParse rejects. Otherwise it gives
        /// true or false, matching the words case-insensitively and ignoring surrounding
        /// whitespace.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool? GetBooleanFromString(string value)
        {
            bool? refValue = null;
            bool resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (Boolean.TryParse(value, out resultValue))
                {
                    refValue = resultValue;
                }
            }

            return refValue;
        }

        /// <summary>
        /// Extension method in which NaN marks failure, so callers test Double.IsNaN. Because
        /// parsing follows the current culture, the decimal separator accepted depends on the
        /// machine settings. For example, "abc" returns NaN.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetDoubleFromString(this string value)
        {
            double returnValue = Double.NaN;
            double resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (Double.TryParse(value, out resultValue))
                {
                    returnValue = resultValue;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// A count of zero or less returns null rather than an empty list; a count of 3 gives three
        /// String.Empty entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetEmptyStringList(int count)
        {
            List<string> emptyStringList = null;

            if (count > 0)
            {
                var emptyString = String.Empty;
                emptyStringList = new List<string>();

                for (int i = 0; (i < count); i++)
                {
                    emptyStringList.Add(emptyString);
                }
            }

            return emptyStringList;
        }

        /// <summary>
        ///     get floating point parameters from string
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float GetFloatFromString(string value)
        {
            // NaN marks a missing or unparsable value, so callers must test Single.IsNaN rather
            // than compare with a number.
            float returnValue = Single.NaN;
            float resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (Single.TryParse(value, out resultValue))
                {
                    returnValue = resultValue;
                }
            }

            return returnValue;
        }

        /// <summary>
        ///     get floating point parameters from string
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetFloatFromString(string value, ref float refValue)
        {
            // On null, empty or unparsable text refValue keeps whatever the caller put in it.
            float resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (Single.TryParse(value, out resultValue))
                {
                    refValue = resultValue;
                }
            }
        }

        /// <summary>
        ///     get integer from objInt parameter
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetIntFromObject(object objInt)
        {
            // Only a boxed int is unboxed; null and every other type, including boxed long or
            // short, give -1, which cannot be told apart from a real -1.
            int refValue = -1;

            if ((objInt != null) && (objInt is int))
            {
                refValue = (int)objInt;
            }

            return refValue;
        }

        /// <summary>
        ///     get integer from string
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetIntFromString(string value)
        {
            // Returns -1 for null, empty, non-numeric or out-of-range text, so a parsed "-1" looks
            // the same as a failure.
            int refValue = -1;
            int resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (Int32.TryParse(value, out resultValue))
                {
                    refValue = resultValue;
                }
            }

            return refValue;
        }

        /// <summary>
        ///     Split the raw license number into groups of six characters joined by a separator
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLicenseCodeString(string rawString)
        {
            // The loop walks the string in steps of six and adds a separator only while more
            // characters follow. For example, 14 characters become chunks of 6, 6 and 2, with
            // separators after the first two chunks. Null or empty input falls through to the
            // fallback below and is returned as given.
            string licenseCode = null;

            if (!String.IsNullOrEmpty(rawString))
            {
                int index = 0;
                int width = 6;
                int total = rawString.Length;

                while (index < total)
                {
                    int lastCount = width;

                    // This shortens the last chunk so Substring stays inside the string.
                    if ((index + lastCount) > total)
                    {
                        lastCount = (total - index);
                    }

                    var subString = rawString.Substring(index, lastCount);

                    if (!String.IsNullOrEmpty(subString))
                    {
                        licenseCode += subString;

                        if ((index + lastCount) < total)
                        {
                            licenseCode += btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7388);
                        }
                    }

                    index += width;
                }
            }

            // When nothing was built, the input itself is returned, so null stays null and empty
            // stays empty.
            if (String.IsNullOrEmpty(licenseCode))
            {
                licenseCode = rawString;
            }

            return licenseCode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetListString(List<string> valueList, string separator)
        {
            // Null or empty entries are skipped, and the separator goes only between kept entries,
            // so {"a", "", "b"} with ";" gives "a;b". A null or empty separator concatenates the
            // entries directly. A null list, an empty list, or a list of only empty entries gives
            // null.
            string mergeString = null;

            if ((valueList != null) && (valueList.Count > 0))
            {
                foreach (string name in valueList)
                {
                    if (!String.IsNullOrEmpty(name))
                    {
                        if (!(String.IsNullOrEmpty(mergeString)) && (!String.IsNullOrEmpty(separator)))
                        {
                            mergeString += separator;
                        }

                        mergeString += name;
                    }
                }
            }

            return mergeString;
        }

        /// <summary>
        ///     get the first parameter that is not null or empty
        /// </summary>
        /// <param name="valueA"> input parameter 1 </param>
        /// <param name="valueB"> input parameter 2 </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetOneNotNullValue(string valueA, string valueB)
        {
            // valueB is returned whenever valueA is null or empty, even if valueB is empty too.
            string refNotNullValue = valueA;

            if (String.IsNullOrEmpty(refNotNullValue))
            {
                refNotNullValue = valueB;
            }

            return refNotNullValue;
        }

        /// <summary>
        ///     get the original string by removing the - symbols
        /// </summary>
        /// <param name="licenseCode">string containing the - symbol</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetRawStringFromLicenseCode(string licenseCode)
        {
            // The input is trimmed, every '-' is removed, and empty pieces are dropped, so "
            // AB-CD--EF " gives "ABCDEF". If nothing remains, as with "---" or whitespace, the
            // untrimmed input is returned unchanged.
            string rawString = null;

            if (!String.IsNullOrEmpty(licenseCode))
            {
                string str_trim = licenseCode.Trim();

                if (!(String.IsNullOrEmpty(str_trim)))
                {
                    var array_string = str_trim.Split(new char[] {'-'});

                    if (array_string != null)
                    {
                        foreach (string arrayValue in array_string)
                        {
                            if (!(String.IsNullOrEmpty(arrayValue)))
                            {
                                rawString += arrayValue;
                            }
                        }
                    }
                }
            }

            if (String.IsNullOrEmpty(rawString))
            {
                rawString = licenseCode;
            }

            return rawString;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetRoundResult(string value, int accuracy)
        {
            string refStringValue = null;
            // The value is parsed through GetDoubleFromString. Unparsable text or a negative
            // accuracy returns null.
            var nValue = GetDoubleFromString(value);

            if ((!Double.IsNaN(nValue)) && (accuracy >= 0))
            {
                var rounded = false;
                var result = Double.NaN;

                try
                {
                    // Math.Round rounds midpoints to even, so "2.5" with accuracy 0 gives "2". An
                    // accuracy above 15 makes Math.Round throw, and the catch turns that into a
                    // null result.
                    result = Math.Round(nValue, accuracy);
                    rounded = true;
                }
                catch
                {
                    rounded = false;
                }

                if ((rounded) && (!Double.IsNaN(result)))
                {
                    refStringValue = result.ToString();
                }
            }

            return refStringValue;
        }

        /// <summary>
        ///     get string from objString parameter
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetStringFromObject(object objString)
        {
            // Any non-string object, or null, gives null; there is no ToString conversion.
            string resultValue = null;

            if ((objString != null) && (objString is string))
            {
                resultValue = objString as string;
            }

            return resultValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetStringWithoutBeginReturn(string value)
        {
            string refStringValue = value;

            if ((!string.IsNullOrEmpty(refStringValue)) && (refStringValue.Length > 0))
            {
                // Only the first character is compared with a fixed string, and at most that one
                // character is removed; null or empty input is returned as given.
                if (refStringValue.Substring(0, 1) == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7410))
                {
                    refStringValue = refStringValue.Substring(1, (refStringValue.Length - 1));
                }
            }

            return refStringValue;
        }

        /// <summary>
        ///     string list subtraction set to find out set 2 did not contain the elements in the number 1
        /// </summary>
        /// <param name="stringList1"> string list 1 </param>
        /// <param name="stringList2"> string list 2 </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetSubtractStringList(List<string> stringList1, List<string> stringList2)
        {
            // Keeps the elements of stringList1 that stringList2 lacks, preserving order and
            // duplicates, so {"a", "b", "a"} minus {"b"} gives {"a", "a"}. Matching uses
            // List.Contains, which is case-sensitive for strings. A null or empty stringList1
            // gives null. A null or empty stringList2 gives a fresh copy of stringList1.
            List<string> subtractStringList = null;

            if ((stringList1 != null) && (stringList1.Count > 0))
            {
                subtractStringList = new List<string>();

                if ((stringList2 != null) && (stringList2.Count > 0))
                {
                    foreach (string singleString in stringList1)
                    {
                        if (!stringList2.Contains(singleString))
                        {
                            subtractStringList.Add(singleString);
                        }
                    }

                    return subtractStringList;
                }

                subtractStringList.AddRange(stringList1);
            }

            return subtractStringList;
        }

        /// <summary>
        ///     get 16 bits unsigned integer from string
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ushort GetUShortFromString(string value)
        {
            // Returns 0 on failure, so "0" and invalid text look alike. Text outside 0 to 65535,
            // such as "-1" or "70000", also fails and gives 0.
            ushort refValue = 0;
            ushort resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (UInt16.TryParse(value, out resultValue))
                {
                    refValue = resultValue;
                }
            }

            return refValue;
        }

        /// <summary>
        ///     get 16 bits unsigned integer from string
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetUShortFromString(string value, ref ushort refValue)
        {
            // On null, empty or unparsable text refValue keeps the caller's value.
            ushort resultValue;

            if (!String.IsNullOrEmpty(value))
            {
                if (UInt16.TryParse(value, out resultValue))
                {
                    refValue = resultValue;
                }
            }
        }

        /// <summary>
        ///     get string value according to the and not set relationship
        /// </summary>
        /// <param name="targetValue"> target value </param>
        /// <param name="sourceValue"> source value </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetValueString(string targetValue, string sourceValue)
        {
            // sourceValue wins whenever it has content; otherwise targetValue is kept, even if it
            // is null.
            string refStringValue = targetValue;

            if (!(String.IsNullOrEmpty(sourceValue)))
            {
                refStringValue = sourceValue;
            }

            return refStringValue;
        }

        /// <summary>
        ///     according to what kind of calculation rule to get string value
        /// </summary>
        /// <param name="targetValue"> target value </param>
        /// <param name="sourceValue"> source value </param>
        /// <param name="notSetIfSourceIsNullOrEmpty"> source parameter is empty, not set the target value calculation rule </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetValueString(string targetValue, string sourceValue, bool notSetIfSourceIsNullOrEmpty)
        {
            // When the flag is false, sourceValue is returned as is, even when it is null or
            // empty, replacing the target.
            return notSetIfSourceIsNullOrEmpty ? GetValueString(targetValue, sourceValue) : sourceValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Is26EnglisthLetter(string value)
        {
            // True only for a one-character string in A-Z or a-z, so "é", "1" and "ab" all give
            // false.
            var flag_result = false;

            if ((!String.IsNullOrEmpty(value)) && (value.Length == 1))
            {
                var nMember = value[0];
                flag_result = (((nMember >= 'a') && (nMember <= 'z')) || ((nMember >= 'A') && (nMember <= 'Z')));
            }

            return flag_result;
        }

        /// <summary>
        ///     check if the two are equal string parameters
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsEqual(string valueA, string valueB)
        {
            // Null and empty count as equal to each other; otherwise the comparison is ordinal and
            // case-sensitive.
            return (String.IsNullOrEmpty(valueA) && String.IsNullOrEmpty(valueB)) || (String.Equals(valueA, valueB));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsEqual(string valueA, string valueB, bool matchWholeWord, bool matchCase)
        {
            // With matchWholeWord the strings must be equal, and matchCase decides case
            // sensitivity. Without it the test is whether valueB occurs inside valueA, so ("Wall
            // Type", "wall", false, false) is true. In that substring mode, a null on either side
            // (when both are not empty) gives false, and an empty valueB inside any valueA gives
            // true.
            var matches = false;

            if (String.IsNullOrEmpty(valueA) && String.IsNullOrEmpty(valueB))
            {
                matches = true;
            }
            else if (matchWholeWord)
            {
                matches = string.Equals(valueA, valueB, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                if ((valueA != null) && (valueB != null) && (valueA.IndexOf(valueB, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    matches = true;
                }
            }

            return matches;
        }

        /// <summary>
        ///     check if the string parameters of pure numbers
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsIntOrDouble(string value)
        {
            var isNumber = false;

            if (!String.IsNullOrEmpty(value))
            {
                // Double.TryParse also accepts every Int32 string and the culture's NaN and
                // infinity symbols, so the Int32 check only short-circuits the common case.
                if ((Int32.TryParse(value, out _)) || (Double.TryParse(value, out _)))
                {
                    isNumber = true;
                }
            }

            return isNumber;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsNullOrEmpty(string stringValue)
        {
            // Whitespace-only strings also count as empty; the Trim is reached only after the null
            // check.
            var isNullOrEmpty = String.IsNullOrEmpty(stringValue);

            if (!(isNullOrEmpty))
            {
                isNullOrEmpty = String.IsNullOrEmpty(stringValue.Trim());
            }

            return isNullOrEmpty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Normalize(string strValue)
        {
            var normalize = strValue;

            if (!String.IsNullOrEmpty(normalize))
            {
                // Every occurrence of one fixed string is replaced by another; Contains just skips
                // Replace when there is nothing to change, and null or empty input is returned
                // unchanged.
                if (normalize.Contains(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7416)))
                {
                    normalize = normalize.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7416), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7422));
                }
            }

            return normalize;
        }

        #endregion
    }
}
