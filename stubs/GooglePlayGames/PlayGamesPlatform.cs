// Stand-in for Google Play Games for Unity's PlayGamesPlatform (GooglePlayGames; the plugin and Google Play are not available here).
using UnityEngine;

namespace GooglePlayGames
{
	// No Google Play services here: nobody is ever signed in.
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance { get { return s_Instance; } }

		public bool IsAuthenticated()
		{
			return false;
		}

		public void SignOut()
		{
			Debug.Log("PlayGamesPlatform.SignOut (Google Play Games stand-in): nobody is signed in");
		}
	}
}
