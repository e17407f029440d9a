using System;
using System.IO;
using Alsanor.Hex4;
using Pitaya.Server;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The friends' ranking of the bottom HUD's Friends button: two players started against the same game server,
	// the second adding the first by its invite code (Search), listed by their stars.
	[Collection(PlayerLoopCollection.Name)]
	public class RankTests : PlayerLoopTest
	{
		const string RANK = "RankScreen/Rank/";
		const string SEARCH = "SearchScreen/Search/";
		const string OFFICIAL = "OfficialRankScreen/OfficialRank/";

		GameServer _server;

		public override void Dispose()
		{
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		// a player named name who has won levels 1..won with 3 stars, started against the server at url
		static void StartPlayer(string url, string name, int won)
		{
			// The loop is reset, so the second player starts a fresh app against the same server.
			PlayerLoop.Reset();
			StartTests.SaveUser(won, user => user.userName = name);
			StartTests.StartApp(300, url);
		}

		[Fact]
		public void TwoPlayersSyncedToTheServer_AreListedInTheRanking_ByTheirStars()
		{
			string url = StartTests.StartServer(out _server);
			StartPlayer(url, "Alice", 1);
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(60);
			Program.Tap(RANK + "Search");
			PlayerLoop.RunFrames(60);
			// Alice's invite code is read from her Search page before Bob's start replaces her.
			string aliceCode = Text(SEARCH + "MyCode");
			Assert.False(string.IsNullOrEmpty(aliceCode));

			StartPlayer(url, "Bob", 2);
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(60);
			Program.Tap(RANK + "Search");
			PlayerLoop.RunFrames(60);
			// The code is set on the UIInput's value directly, with no typing.
			GameObject.Find(SEARCH + "Input").GetComponent<UIInput>().value = aliceCode;
			Program.Tap(SEARCH + "Search");
			PlayerLoop.RunFrames(60);
			Program.Tap(SEARCH + "Item/Add");
			PlayerLoop.RunFrames(60);
			Program.Tap("CommonViewScreen/Common/Message/OneButton/Ok");
			PlayerLoop.RunFrames(60);
			Program.Tap(SEARCH + "Cancel");
			PlayerLoop.RunFrames(60);
			Program.Tap(RANK + "Close");
			PlayerLoop.RunFrames(60);

			// The ranking is reopened so it is listed again with the new friend.
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(60);
			// Three stars a level: Bob's 2 won levels give 6 and put him first, Alice's 1 gives 3.
			Assert.Equal("Bob", Text(RANK + "Friends/1/Name"));
			Assert.Equal("6", Text(RANK + "Friends/1/Stars"));
			Assert.Equal("Alice", Text(RANK + "Friends/2/Name"));
			Assert.Equal("3", Text(RANK + "Friends/2/Stars"));
		}

		[Fact]
		public void TheOfficialRank_ListsTheEventLevelsThePlayerWon_AndAStartWithItsRewardWaitingLogsNoError()
		{
			// a player who has won levels 1-8 (the event map is open) enters the event map: its first entry of the session
			// opens the official rank (the server's activity 2, "21,1": levels cleared on event map 21), the player 4th
			string url = StartTests.StartServer(out _server);
			StartTests.SaveUser(8, user => user.energy = 5);
			StartTests.StartApp(300, url);
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/EventIn");
			PlayerLoop.RunFrames(300);
			// The player is 4th of the list, with 0 event levels cleared.
			Assert.Equal("0", Text(OFFICIAL + "List/4/Score"));
			// a sync's answer refreshes the open rank: it lists the same four again
			CrossContext.firstContext.injectionBinder.GetInstance<UpdateAppUISignal>().Dispatch();
			PlayerLoop.RunFrames(10);
			Assert.Equal("0", Text(OFFICIAL + "List/4/Score"));
			Program.Tap(OFFICIAL + "Close");
			PlayerLoop.RunFrames(60);

			// event level 1 won: one level cleared, from the Ranking button
			Program.Tap("EventWorldMapScreen/EventWorldMap/Root/PanelActivity/21/Map1/nodes/1/1_offset/1");
			PlayerLoop.RunFrames(100);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
			PlayTests.PlayUntil("VictoryScreen/Victory");
			PlayerLoop.RunFrames(300);
			Program.Tap("VictoryScreen/Victory/Panel/Close");
			PlayerLoop.RunFrames(300);
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Ranking");
			PlayerLoop.RunFrames(60);
			Assert.Equal("1", Text(OFFICIAL + "List/4/Score"));

			// its reward waits in the saved user for the rank's last day; the next start shows the map with no error
			Assert.StartsWith("rank_reward_4&", Saved().officialRankReward);
			// Console.Out is swapped for this start only and restored in finally, so later tests
			// keep their output.
			var log = new StringWriter();
			var output = Console.Out;
			Console.SetOut(log);
			try
			{
				StartTests.StartApp(300, url);
			}
			finally
			{
				Console.SetOut(output);
			}
			// The restart passes only if no line of its log holds "[Exception]".
			Assert.DoesNotContain("[Exception]", log.ToString());
			Assert.StartsWith("WorldMap|", CrossContext.firstContext.injectionBinder.GetInstance<IUIFlow>().screenStack);
		}
	}
}
