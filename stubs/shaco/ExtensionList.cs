// Stand-in for shaco's list extensions (the shaco framework is not served by any registry here).
using System;
using System.Collections.Generic;
using System.Globalization;

// In the global namespace, as the callers use them without a using.
public static class ExtensionList
{
	// Each element converted to TTo (Convert.ChangeType, invariant culture: "12" -> 12).
	public static TTo[] ToArrayConvert<TFrom, TTo>(IList<TFrom> list)
	{
		var result = new TTo[list.Count];
		for (int i = 0; i < list.Count; i++) result[i] = (TTo)Convert.ChangeType(list[i], typeof(TTo), CultureInfo.InvariantCulture);
		return result;
	}

	public static bool IsNullOrEmpty<T>(ICollection<T> collection)
	{
		return collection == null || collection.Count == 0;
	}
}
