/*
 * Extension helpers that change the case of only the first character, turning null or empty input
 * into an empty string, and parse integers with a fallback value.
 */
using System;

namespace Alsanor.Utils
{
	public static class StringExtensions
	{
		public static string UppercaseFirst(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return char.ToUpper(value[0]) + value.Substring(1);
		}

		public static string LowercaseFirst(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return char.ToLower(value[0]) + value.Substring(1);
		}

		public static int ToInteger(this string value, int defaultValue = 0)
		{
			int intOut;
			// Null, empty, non-numeric or out-of-range text fails here; for example "x" yields
			// defaultValue.
			if (!int.TryParse(value, out intOut))
			{
				intOut = defaultValue;
			}
			return intOut;
		}
	}
}
