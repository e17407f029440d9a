// Stand-in for shaco's string extensions (the shaco framework is not served by any registry here).
using System;
using System.Globalization;

// In the global namespace, as the callers use them without a using.
public static class ExtensionString
{
	// The number the text holds, or defaultValue when it holds none (an error is logged unless ignoreError).
	public static int ToInt(this string str, int defaultValue = 0, bool ignoreError = false)
	{
		int value;
		if (str != null && int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
		if (!ignoreError) UnityEngine.Debug.LogError("ExtensionString ToInt error: not a number: " + str);
		return defaultValue;
	}

	// The parts between the separators, empty parts left out; none for null.
	public static string[] Split(string str, string separator)
	{
		if (string.IsNullOrEmpty(str)) return new string[0];
		return str.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
	}
}
