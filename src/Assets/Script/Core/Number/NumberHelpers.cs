/*
 * Two string helpers for numbers. The first formats an int with digit groups of three using a
 * separator the caller chooses. The second turns a string into a pattern by putting '#' before
 * each character.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Alsanor.NumberUtils
{
    public static class NumberHelpers
    {
        public static string FormatWithThousandsSeparator(this int value, string separator)
        {
            // The invariant format is read-only, so a writable clone is needed; e.g. 1234567 with
            // "." gives "1.234.567".
            NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            format.NumberGroupSeparator = separator;
            return value.ToString("#,##0", format);
        }

        public static string FormatToBetterNumber(this string value)
        {
            // E.g. "123" becomes "#1#2#3"; an empty string gives an empty result.
            char[] formatChars = value.ToString().ToCharArray();
            List<char> formatList = new List<char>();
            for (int i = 0; i < formatChars.Length; ++i)
            {
                formatList.Add('#');
                formatList.Add(formatChars[i]);
            }

            string unitCount = new string(formatList.ToArray());
            return unitCount;
        }
    }
}
