// Stand-in for UnityEngine's Social (Unity engine not available here).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// There is no social platform (Game Center, Google Play Games) here: nobody is signed in, but for the player a
	// test signs in to the Google Play Games stand-in (PlayGamesPlatform.StandInSignIn).
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			// the Google Play player signed in; empty: not signed in
			public string id { get { return GooglePlayGames.PlayGamesPlatform.signedInId; } }
		}

		static readonly ILocalUser s_LocalUser = new LocalUser();

		public static ILocalUser localUser { get { return s_LocalUser; } }

		// Not signed in: the report fails (callback false).
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social.ShowAchievementsUI: no social platform here");
		}
	}
}
