namespace Alsanor.Hex4
{
	/// <summary>The SBS requests kept on the device to be sent again when the server answers.</summary>
	public static class RequestCache
	{
		public static void Clear()
		{
			Alsanor.Services.SBS.ClearRequestCache();
		}
	}
}
