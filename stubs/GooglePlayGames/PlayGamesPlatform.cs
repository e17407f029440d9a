// Stand-in for Google Play Games for Unity's PlayGamesPlatform (GooglePlayGames; the plugin and Google Play are not available here).
using UnityEngine;

namespace GooglePlayGames
{
	// No Google Play services here: nobody is signed in, unless a test signs a player in (StandInSignIn).
	// The signed-in player is Social.localUser, as the activated plugin makes it.
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();

		// the Google Play id of the player signed in ("" none)
		internal static string signedInId = "";

		public static PlayGamesPlatform Instance { get { return s_Instance; } }

		// Test-only: signs a Google Play player in with that id, as the sign-in dialog would. Nothing in the
		// game calls it.
		public static void StandInSignIn(string googlePlayId)
		{
			signedInId = googlePlayId ?? "";
			Debug.Log("PlayGamesPlatform.StandInSignIn (Google Play Games stand-in): " + signedInId + " signed in");
		}

		public bool IsAuthenticated()
		{
			return signedInId.Length > 0;
		}

		public void SignOut()
		{
			signedInId = "";
			Debug.Log("PlayGamesPlatform.SignOut (Google Play Games stand-in): nobody is signed in");
		}
	}
}
