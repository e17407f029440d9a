using System.Collections.Generic;

namespace Alsanor.NumberUtils
{
    public static class NumberHelpers
    {
        public static string FormatWithThousandsSeparator(this int value, string separator)
        {
            return value.ToString("#" + separator + "##0");
        }

        public static string FormatToBetterNumber(this string value)
        {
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
