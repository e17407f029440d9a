// Stand-in for the Facebook SDK for Unity's AccessToken and FacebookSettings (Facebook.Unity; the SDK is not available here).
namespace Facebook.Unity
{
	// Nobody logs in to Facebook here, so there is no current token.
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get { return null; } }

		public string UserId { get; private set; }

		public string TokenString { get; private set; }
	}

	// The app id set in the Facebook settings asset; none is set here.
	public static class FacebookSettings
	{
		public static string AppId { get { return string.Empty; } }
	}
}
