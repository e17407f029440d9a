using System;
using System.Linq;
using Alsanor.Hex4;
using GooglePlayGames;
using Pitaya.Server;
using Pitaya.Services;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// Two players of the same game server, each on its own device (data folder): the invite code one enters from the
	// other, and a Google Play sign-in bound to the other's account.
	[Collection(PlayerLoopCollection.Name)]
	public class InviteCodeTests : PlayerLoopTest
	{
		GameServer _server;

		public override void Dispose()
		{
			// Signed out so a sign-in from one test does not carry into the next.
			PlayGamesPlatform.Instance.SignOut();
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		// a player named so who has won level 1, started on its own device (data folder, returned)
		static string StartPlayer(string name, string serverUrl)
		{
			string folder = StartTests.SaveUser(1, user =>
			{
				// max_lock_level 2: level 2 is open after the won level 1.
				user.max_lock_level = 2;
				user.userName = name;
			});
			Restart(folder, serverUrl);
			return folder;
		}

		// the app started again on that device
		static void Restart(string folder, string serverUrl)
		{
			// Set before the start, so the app runs on that device's data folder.
			Environment.SetEnvironmentVariable("HEX4_DATA", folder);
			StartTests.StartApp(300, serverUrl);
		}

		static PitayaService Pitaya()
		{
			return GameObject.Find("Services").GetComponent<PitayaService>();
		}

		static int Mails(IUser user, string key)
		{
			// Only the key before '&' is matched: "be_invite_success&1" counts,
			// "be_invite_success_2&1" does not.
			return user.localMail.Count(m => m.StartsWith(key + "&"));
		}

		[Fact]
		public void TheInviteCodeOfOnePlayerEnteredByTheOther_IsAcceptedOnce()
		{
			string url = StartTests.StartServer(out _server);
			string aliceDevice = StartPlayer("Alice", url);
			// Alice's code, read while her app is the one running.
			string code = Pitaya().invite_id;
			Assert.False(string.IsNullOrEmpty(code));

			// Bob gets a new data folder; Alice's is kept for her restart below.
			StartPlayer("Bob", url);
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(60);
			Program.Tap("RankScreen/Rank/InputCode");
			PlayerLoop.RunFrames(30);
			// The code is set straight on the input's value, with no typing.
			GameObject.Find("InviteCodeScreen/InviteCode/Input").GetComponent<UIInput>().value = code;
			Program.Tap("InviteCodeScreen/InviteCode/Ok");
			PlayerLoop.RunFrames(30);
			Assert.Equal("The invite code was accepted! Your gifts are in the mail box.", Text("CommonViewScreen/Common/Message/Text"));
			Program.Tap("CommonViewScreen/Common/Message/OneButton/Ok");
			PlayerLoop.RunFrames(90);
			Assert.Null(GameObject.Find("InviteCodeScreen"));

			// the gifts of the invite code (local_mail fb_friend_point, be_invite_success), once, and saved
			Assert.True(user.IsSetFlag(UserFlag.Invited));
			Assert.Equal(1, Mails(user, "fb_friend_point"));
			Assert.Equal(1, Mails(user, "be_invite_success"));
			// The save holds the gift too, not only the user in memory.
			Assert.Equal(1, Mails(Saved(), "be_invite_success"));

			// a second entry is refused: the invite code window does not open again, and no gift comes again
			Program.Tap("RankScreen/Rank/InputCode");
			PlayerLoop.RunFrames(30);
			Assert.Equal("You have already entered an invite code.", Text("CommonViewScreen/Common/Message/Text"));
			Assert.Null(GameObject.Find("InviteCodeScreen"));
			Assert.Equal(1, Mails(user, "be_invite_success"));

			// the inviter's rankings count the invite (1 of the 3 of settings' next invite gift)
			Restart(aliceDevice, url);
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(90);
			// 1 invite counted of the 3.
			Assert.Equal("1/3", Text("RankScreen/Rank/InviteProgress"));
		}

		[Fact]
		public void AGooglePlaySignInBoundToTheOtherPlayer_ShowsTheConflict_AndChoosingThatAccountKeepsIt()
		{
			string url = StartTests.StartServer(out _server);
			StartPlayer("Alice", url);
			// Alice's server user id, the one the switch must come back to.
			string alice = Pitaya().GetPitayaUserIDData().user_id;
			PlayGamesPlatform.StandInSignIn("google-alice");
			Program.Tap("AppHUDScreen/AppHUD/TopBar/Settings");
			PlayerLoop.RunFrames(60);
			Program.Tap("SettingsScreen/Settings/Base/GooglePlay");
			PlayerLoop.RunFrames(30);
			// The Ok of the dialogue the GooglePlay button opens binds the signed-in account to
			// Alice.
			Program.Tap("CommonViewScreen/Common/Message/TwoButtons/Ok");
			PlayerLoop.RunFrames(90);
			Assert.True(Pitaya().IsLoggedIn());

			// the same Google Play account signed in on Bob's device
			StartPlayer("Bob", url);
			Program.Tap("AppHUDScreen/AppHUD/TopBar/Settings");
			PlayerLoop.RunFrames(60);
			Program.Tap("SettingsScreen/Settings/Base/GooglePlay");
			PlayerLoop.RunFrames(30);
			Program.Tap("CommonViewScreen/Common/Message/TwoButtons/Ok");
			PlayerLoop.RunFrames(90);
			Assert.Equal("Another game found", Text("IdentityConflictScreen/Conflict/Title"));
			// "level 1" is the level Alice's saved game has won.
			Assert.Equal("Switch to the game linked to this account (level 1)", Text("IdentityConflictScreen/Conflict/New/Label"));

			Program.Tap("IdentityConflictScreen/Conflict/New");
			PlayerLoop.RunFrames(30);
			Program.Tap("CommonViewScreen/Common/Message/TwoButtons/Ok");
			PlayerLoop.RunFrames(90);
			// Bob's device now runs Alice's account, in memory and in the save.
			Assert.Equal(alice, Pitaya().GetPitayaUserIDData().user_id);
			Assert.Equal("Alice", CrossContext.firstContext.injectionBinder.GetInstance<IUser>().userName);
			Assert.Equal("Alice", Saved().userName);
		}
	}
}
