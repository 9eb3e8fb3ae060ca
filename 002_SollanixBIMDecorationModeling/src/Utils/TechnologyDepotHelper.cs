/*
 * Generates unique names and orders strings that end in numbers. Each name is split into a text
 * prefix and a trailing run of digits. GetUniqueDepotName raises the number until no depot uses
 * the name. CommonStringCompare compares prefixes as text and suffixes as numbers.
 */
using Sollanix.BIM.Decoration.Modeling.DataManager;
using System.Collections.Generic;

namespace Sollanix.BIM.Decoration.Modeling.Utils
{
    public class TechnologyDepotHelper
    {
        /// <summary>
        /// Returns oriName, or a fixed default when it is null or empty, renumbered so no depot in
        /// depotList has that TechnologyName. Counting starts from the name's trailing number, or 1
        /// when there is none or it does not fit in an int. Example: "Coat2" with "Coat2" and
        /// "Coat3" taken gives "Coat4", and "Coat" with one unrelated depot gives "Coat1". With an
        /// empty list the name is returned unchanged, even without a number.
        /// </summary>
        internal static string GetUniqueDepotName(string oriName, List<TechnologyDepot> depotList)
        {
            string name = "工艺";
            if (!string.IsNullOrEmpty(oriName))
            {
                name = oriName;
            }
            string digitStr = string.Empty;
            string preStr = string.Empty;
            // A name made only of digits never reaches the else branch, so preStr stays empty and
            // the result is just the number.
            for (int i = name.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(name, i))
                {
                    digitStr = name[i].ToString() + digitStr;
                }
                else
                {
                    preStr = name.Substring(0, i + 1);
                    break;
                }
            }
            int digit;
            if (!int.TryParse(digitStr, out digit))
            {
                digit = 1;
            }
            if (depotList.Count > 0)
            {
                bool isOk = false;
                while (!isOk)
                {
                    isOk = true;
                    name = preStr + digit;
                    foreach (var depot in depotList)
                    {
                        if (depot.TechnologyName.Equals(name))
                        {
                            isOk = false;
                            digit++;
                            break;
                        }
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Splits value into the text before its trailing digits and those digits: "A12" gives "A"
        /// and "12", "12" gives "" and "12", and "A" gives "A" and "". Returns false only for null
        /// or empty input, with both parts left empty.
        /// </summary>
        public static bool GetStringPrefixSuffix(string value, out string prefix, out string suffix)
        {
            prefix = string.Empty;
            suffix = string.Empty;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            for (int i = value.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(value, i))
                {
                    suffix = value[i].ToString() + suffix;
                }
                else
                {
                    prefix = value.Substring(0, i + 1);
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Orders strings so that non-empty strings that parse as whole integers come before all
        /// others and sort by value. Strings with the same text prefix then sort by trailing
        /// number, so "Item2" precedes "Item10" and "Item" precedes "Item1". Different prefixes
        /// fall back to ordinal comparison of the prefixes, and null or empty input to ordinal
        /// comparison of the whole strings.
        /// </summary>
        public static int CommonStringCompare(string value1, string value2)
        {
            if (string.IsNullOrEmpty(value1) || string.IsNullOrEmpty(value2))
            {
                return string.CompareOrdinal(value1, value2);
            }
            int number1;
            bool isNumber1 = int.TryParse(value1, out number1);
            int number2;
            bool isNumber2 = int.TryParse(value2, out number2);
            if (isNumber1 || isNumber2)
            {
                if (isNumber1 && isNumber2)
                {
                    return number1.CompareTo(number2);
                }
                else if (isNumber1)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            string pre1, pre2, suf1, suf2;
            if (GetStringPrefixSuffix(value1, out pre1, out suf1) && GetStringPrefixSuffix(value2, out pre2, out suf2))
            {
                int suffixNumber1, suffixNumber2;
                int comparison = string.CompareOrdinal(pre1, pre2);
                if (comparison == 0)
                {
                    if (!int.TryParse(suf1, out suffixNumber1))
                    {
                        // A missing suffix counts as int.MinValue so the bare prefix sorts first;
                        // a suffix too long for an int is treated the same way.
                        suffixNumber1 = int.MinValue;
                    }
                    if (!int.TryParse(suf2, out suffixNumber2))
                    {
                        suffixNumber2 = int.MinValue;
                    }
                    comparison = suffixNumber1.CompareTo(suffixNumber2);
                }
                return comparison;
            }

            return string.CompareOrdinal(value1, value2);
        }
    }
}
