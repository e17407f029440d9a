using Pitaya.Server;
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

		GameServer _server;

		public override void Dispose()
		{
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		// a player named name who has won levels 1..won with 3 stars, started against the server at url
		static void StartPlayer(string url, string name, int won)
		{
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
			string aliceCode = Text(SEARCH + "MyCode");
			Assert.False(string.IsNullOrEmpty(aliceCode));

			StartPlayer(url, "Bob", 2);
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(60);
			Program.Tap(RANK + "Search");
			PlayerLoop.RunFrames(60);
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

			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Friends");
			PlayerLoop.RunFrames(60);
			Assert.Equal("Bob", Text(RANK + "Friends/1/Name"));
			Assert.Equal("6", Text(RANK + "Friends/1/Stars"));
			Assert.Equal("Alice", Text(RANK + "Friends/2/Name"));
			Assert.Equal("3", Text(RANK + "Friends/2/Stars"));
		}
	}
}
