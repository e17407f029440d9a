using System;
using System.Linq;
using Alsanor.Hex4;
using Pitaya.Server;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The mail box of the map's bottom HUD, for a new player, with the game server that answers its mail list.
	[Collection(PlayerLoopCollection.Name)]
	public class MailTests : PlayerLoopTest
	{
		const string MAIL = "BottomAppHUDScreen/BottomAppHUD/Mail/";

		GameServer _server;

		public override void Dispose()
		{
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		static MailItem[] Listed()
		{
			return GameObject.Find(MAIL + "Box/MailNode/List").GetComponentsInChildren<MailItem>();
		}

		static string Key(MailItem item)
		{
			// A mail id is key&...; the key is the part before the first '&'.
			return item.mid.Split('&')[0];
		}

		[Fact]
		public void ANewPlayersMailBox_ListsTheNewUserLocalMails_AndAClaimedMailAddsItsRewardOnce()
		{
			StartTests.StartNewPlayer(300, StartTests.StartServer(out _server));
			var binder = CrossContext.firstContext.injectionBinder;
			var user = binder.GetInstance<IUser>();
			var newUserMails = binder.GetInstance<ISettings>().newUserLocalMails;
			// A new player's start opens level 1's pre-start; it is closed to reach the map.
			Program.Tap("PreStartScreen/PreStart/Close");
			PlayerLoop.RunFrames(60);

			Program.Tap(MAIL + "Button");
			PlayerLoop.RunFrames(120);
			// Only the new-user keys compared, both sorted, so other mails and the list's order
			// don't matter.
			Assert.Equal(newUserMails.OrderBy(k => k), Listed().Select(Key).Where(newUserMails.Contains).OrderBy(k => k));

			// the second new-user mail: 1000 coins (local_mail new_user_2 -> reward_config 122)
			MailItem mail = Listed().First(m => Key(m) == newUserMails[1]);
			// The reward is looked up by the mail's reward_id, so the check does not rest on the
			// 1000.
			IReward reward = binder.GetInstance<IRewardDic>().GetItemByID(binder.GetInstance<ILocalMailDic>().GetMailByID(newUserMails[1]).reward_id);
			int coins = user.coin;
			Program.Tap(MAIL + "Box/MailNode/List/" + mail.name + "/Reward/Receive");
			PlayerLoop.RunFrames(60);
			Assert.Equal(coins + reward.num, user.coin);
			// The label has group separators, as "n0" writes them under the current culture.
			Assert.Equal((coins + reward.num).ToString("n0"), GameObject.Find("AppHUDScreen/AppHUD/TopBar/Coins/Amount").GetComponent<UILabel>().text);
			Assert.DoesNotContain(newUserMails[1], Listed().Select(Key));

			// closed and opened again, the box lists it no more, and the coins stay
			Program.Tap(MAIL + "Box/Close");
			PlayerLoop.RunFrames(60);
			Program.Tap(MAIL + "Button");
			PlayerLoop.RunFrames(120);
			// One fewer of the new-user mails is listed.
			Assert.Equal(newUserMails.Count - 1, Listed().Select(Key).Count(newUserMails.Contains));
			Assert.DoesNotContain(newUserMails[1], Listed().Select(Key));
			Assert.Equal(coins + reward.num, user.coin);

			var saved = Saved();
			Assert.Equal(coins + reward.num, saved.coin);
			// The claimed mail's key&... entry is gone from the save.
			Assert.DoesNotContain(saved.localMail, m => m.StartsWith(newUserMails[1] + "&"));
		}

		[Fact]
		public void TheNoticeTab_ListsTheServersNotices_AfterTheMapHasShownAgain()
		{
			// a player who has won level 1 (the notices unlock there) starts level 2 and leaves it by Pause, Quit: the map shows again
			StartTests.SaveUser(1, user => user.energy = 5);
			StartTests.StartApp(60, StartTests.StartServer(out _server));
			PlayTests.StartFromMap(2);
			PlayTests.QuitFromPause(300);

			Program.Tap(MAIL + "Button");
			PlayerLoop.RunFrames(100);
			Program.Tap(MAIL + "Box/NoticeTab");
			PlayerLoop.RunFrames(30);
			// the check-in notice (order 2, id 1001), opened from the tab
			Program.Tap(MAIL + "Box/NoticeNode/List/0021001");
			PlayerLoop.RunFrames(100);
			Assert.NotNull(GameObject.Find("PopupCheckInScreen/PopupCheckIn"));
		}
	}
}
