namespace Alsanor.Hex4
{
	/// <summary>Checks on any value.</summary>
	public static class ExtensionUtility
	{
		/* Whether the value is missing (null). */
		public static bool IsNull(object value)
		{
			return value == null;
		}
	}
}
