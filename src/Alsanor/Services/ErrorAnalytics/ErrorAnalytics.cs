namespace Alsanor.Services.ErrorAnalytics
{
	/// <summary>Reports the game's errors to SBS for the app id given at Init. There is no SBS server here:
	/// Init only takes the id.</summary>
	public static class ErrorAnalytics
	{
		private static string _sbsId;

		public static void Init(string sbsId)
		{
			_sbsId = sbsId;
		}
	}
}
