using System.Linq;
using Alsanor.Hex4;
using Pitaya.Server;
using Program = Hex4.Host.Program;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
	// The daily check-in from the start: the day the game server counts gives its reward once (a mail taken in the mail box).
	[Collection(PlayerLoopCollection.Name)]
	public class CheckInTests : PlayerLoopTest
	{
		const string MAILS = "BottomAppHUDScreen/BottomAppHUD/Mail/Box/MailNode/List";
		GameServer _server;

		public override void Dispose()
		{
			// Only a test that started the server has one to stop; it is stopped before the base's
			// Dispose.
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		static string Stack()
		{
			return CrossContext.firstContext.injectionBinder.GetInstance<IUIFlow>().screenStack;
		}

		static string Coins()
		{
			return Text("AppHUDScreen/AppHUD/TopBar/Coins/Amount");
		}

		// the server's notice comes first when it pops up; its close leads on to the check-in
		static void CloseNotice()
		{
			// Only when the notice is the top screen; otherwise nothing is tapped and no frames
			// run.
			if (Stack().EndsWith("|PopupNotice"))
			{
				Program.Tap("PopupNoticeScreen/PopupNotice/Notice/Close");
				PlayerLoop.RunFrames(100);
			}
		}

		// the mail box opened, and the mails with the check-in's title
		static Transform[] CheckInMails()
		{
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Mail/Button");
			PlayerLoop.RunFrames(100);
			var list = GameObject.Find(MAILS).transform;
			// Every child of the list, kept only if its Name label reads the check-in's title
			// exactly.
			return Enumerable.Range(0, list.childCount).Select(list.GetChild)
				.Where(m => m.Find("Name").GetComponent<UILabel>().text == "Check-in bonus").ToArray();
		}

		[Fact]
		public void TheCheckInOfTheDayGivesTheDaysRewardOnce()
		{
			// The url is kept so the second start below talks to the same server, which remembers
			// the day's check-in.
			string url = WorldMapTests.StartSavedPlayer(6, out _server, 400);
			CloseNotice();
			Assert.Equal("WorldMap|BottomAppHUD|AppHUD|PopupCheckIn", Stack());
			// The first check-in of this player: the count is 1.
			Assert.Equal(1, CrossContext.firstContext.injectionBinder.GetInstance<IUser>().checkInCount);
			Program.Tap("PopupCheckInScreen/PopupCheckIn/Close");
			PlayerLoop.RunFrames(100);
			Assert.Equal("WorldMap|BottomAppHUD|AppHUD|ContinousLoginBonus", Stack());
			Program.Tap("ContinousLoginBonusScreen/ContinousLoginBonus/Close");
			PlayerLoop.RunFrames(100);

			var mails = CheckInMails();
			Assert.Single(mails);
			// The coins come only from the mail: none before its Receive, 500 after.
			Assert.Equal("0", Coins());
			Program.Tap(MAILS + "/" + mails[0].name + "/Reward/Receive");
			PlayerLoop.RunFrames(100);
			Assert.Equal("500", Coins());

			// started again the same day: no check-in, no second reward
			StartTests.StartApp(400, url);
			// The notice can pop up on this start too.
			CloseNotice();
			Assert.Equal("WorldMap|BottomAppHUD|AppHUD", Stack());
			Assert.Empty(CheckInMails());
			Assert.Equal("500", Coins());
		}
	}
}
