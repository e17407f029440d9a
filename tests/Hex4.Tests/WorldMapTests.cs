using Alsanor.Hex4;
using Pitaya.Server;
using Program = Hex4.Host.Program;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
	// The world map from the start, for a player who has won levels, with the game server that turns the event map on.
	[Collection(PlayerLoopCollection.Name)]
	public class WorldMapTests : PlayerLoopTest
	{
		GameServer _server;

		public override void Dispose()
		{
			// xUnit disposes each test's instance, so the server started by a test is stopped even
			// when the test fails.
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		// the app started as the host starts it, with the save of a player who has won levels 1..won
		internal static string StartSavedPlayer(int won, out GameServer server, int frames = 60)
		{
			string url = StartTests.StartServer(out server);
			// Energy is set on the save, as SaveUser on its own sets only scores and stars.
			StartTests.SaveUser(won, user => user.energy = 5);
			StartTests.StartApp(frames, url);
			return url;
		}

		static T Get<T>()
		{
			return CrossContext.firstContext.injectionBinder.GetInstance<T>();
		}

		static GameObject LevelNode(int level)
		{
			int map = (level - 1) / 12 + 1, place = (level - 1) % 12 + 1;
			return GameObject.Find("WorldMapScreen/WorldMap/Root/Maps/Map" + map + "/Path/" + place + "/" + level);
		}

		[Fact]
		public void TheMapOpensTheLevelsWonAndTheNext_ALockedLevelDoesNotStart_AndTheEventButtonLeadsToTheEventMap()
		{
			StartSavedPlayer(10, out _server);
			var levels = Get<ILevelList>();

			// SaveUser wins levels 1..10 with 3 stars, so node 10's state is 3.
			Assert.Equal(3, LevelNode(10).GetComponent<Animator>().GetInteger("state"));
			Assert.Equal(WorldMapLevelView_New.Current, LevelNode(11).GetComponent<Animator>().GetInteger("state"));
			Assert.Equal(WorldMapLevelView_New.Locked, LevelNode(12).GetComponent<Animator>().GetInteger("state"));

			// Set to 0 first, so an unchanged value after tapping the locked level 12 shows that
			// the level did not start.
			levels.currentLevelIndex = 0;
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/12/12");
			PlayerLoop.RunFrames(30);
			Assert.Equal(0, levels.currentLevelIndex);
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/11/11");
			PlayerLoop.RunFrames(30);
			// Level 11 is index 10, as the list counts from 0.
			Assert.Equal(10, levels.currentLevelIndex);

			Program.Tap("BottomAppHUDScreen/BottomAppHUD/EventIn");
			PlayerLoop.RunFrames(300);
			// (with the official rank over it, which the event map's first entry opens)
			Assert.Equal("EventWorldMap|BottomAppHUD|AppHUD|OfficialRank", Get<IUIFlow>().screenStack);
			// The first node on the first map of the event map.
			var firstEventLevel = GameObject.Find("EventWorldMapScreen/EventWorldMap/Root/PanelActivity/21/Map1/nodes/1/1_offset/1");
			Assert.Equal("1", firstEventLevel.GetComponentInChildren<UILabel>().text);
			Assert.Equal(WorldMapLevelView_New.Current, firstEventLevel.GetComponent<Animator>().GetInteger("state"));
		}
	}
}
