using System.Globalization;

namespace Alsanor.Hex4
{
	/// <summary>Numbers read from text (invariant culture).</summary>
	public static class StringNumberExtensions
	{
		/* The int in the text, or defaultValue when there is none; logError logs the failure. */
		public static int ToInt(this string value, int defaultValue = 0, bool logError = false)
		{
			int result;
			if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			if (logError)
			{
				Log.Error("ToInt : not an int: \"" + value + "\"");
			}
			return defaultValue;
		}

		/* The long in the text, or 0 when there is none. */
		public static long ToLong(this string value)
		{
			long result;
			if (value != null && long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return 0;
		}
	}
}
