using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Pitaya.Server;
using Pitaya.Services;
using Alsanor.Hex4;
using Hex4.Host;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	[Collection(PlayerLoopCollection.Name)]
	public class StartTests : PlayerLoopTest
	{
		/// <summary>
		/// A new name on every call, so no two tests or runs share a data folder; the folder is
		/// only named here, not created.
		/// </summary>
		internal static string NewFolder()
		{
			return Path.Combine(Path.GetTempPath(), "hex4-test-" + Guid.NewGuid().ToString("N"));
		}

		// the app started as the host starts it, for a new player (an empty data folder)
		internal static void StartNewPlayer(int frames, string serverUrl = null)
		{
			// Set before Scene.Create, so the app about to start finds this new, empty folder as
			// its data folder.
			Environment.SetEnvironmentVariable("HEX4_DATA", NewFolder());
			Scene.Create(serverUrl);
			StartTests.PassIntro();
			PlayerLoop.RunFrames(frames);
		}

		// a saved player: a new data folder (returned) with the save of a user who has won levels 1..won with 3 stars (a score
		// of 1000 each), and what prepare gives the save
		internal static string SaveUser(int won, Action<User> prepare = null)
		{
			string folder = NewFolder();
			Environment.SetEnvironmentVariable("HEX4_DATA", folder);
			var user = new User();
			for (int i = 0; i < won; i++)
			{
				user.SetScore(i, 1000);
				user.SetStars(i, 3);
			}
			if (prepare != null) prepare(user);
			// Written through the same UserDataService the game loads with, on a GameObject of its
			// own.
			new GameObject("Save").AddComponent<UserDataService>().WriteToDisk(user.ExportLocal());
			return folder;
		}

		// the app started (again) as the host starts it, on the data folder set, and its intro passed
		internal static void StartApp(int frames, string serverUrl = null)
		{
			// StartApp can follow StartNewPlayer in the same test (as in the login test), so the
			// loop is reset before the second app is created.
			PlayerLoop.Reset();
			Scene.Create(serverUrl);
			StartTests.PassIntro();
			PlayerLoop.RunFrames(frames);
		}

		// Home, the intro over my page once the loading scene ends, as a player passes it to the map: Start, then the opening
		// story skipped when it plays, or my page's Back
		internal static void PassIntro()
		{
			StartAtHome();
			// My page does not show on every start; when Find returns null there is no Back to
			// tap.
			if (GameObject.Find("MypageScreen/Mypage") != null)
			{
				Program.Tap("MypageScreen/Mypage/Main/Back");
				PlayerLoop.RunFrames(30);
			}
			// The opening story does not always play; without it there is nothing to skip.
			if (GameObject.Find("StoryManagerScreen/StoryManager") == null) return;
			FramesUntil("StoryManagerScreen/StoryManager/Player/Skip");
			Program.Tap("StoryManagerScreen/StoryManager/Player/Skip");
			PlayerLoop.RunFrames(30);
		}

		// the intro's Start
		internal static void StartAtHome()
		{
			// the game's refills draw from SeededRandom, which the app never seeds: seeded here, a test's run repeats
			Alsanor.Utils.SeededRandom.SetSeed(4);
			FramesUntil("IntroScreen/Intro/Buttons/Start");
			Program.Tap("IntroScreen/Intro/Buttons/Start");
			PlayerLoop.RunFrames(30);
		}

		static void FramesUntil(string path)
		{
			// Waits at most 600 frames and never fails itself, so a path that never appears is
			// left to whatever uses it next.
			for (int i = 0; i < 600 && GameObject.Find(path) == null; i++) PlayerLoop.RunFrame();
		}

		// the game server's stand-in, in this process on a free port; its url for PitayaService
		internal static string StartServer(out GameServer server)
		{
			// Port 0 has the system pick a free port; the probe is stopped at once so the server
			// can listen on that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new GameServer(NewFolder());
			// The server is given the prefix with a trailing slash; the url returned for
			// PitayaService has none.
			server.Start("http://localhost:" + port + "/pitaya/");
			return "http://localhost:" + port + "/pitaya";
		}

		static string UserId()
		{
			return GameObject.Find("Services").GetComponent<PitayaService>().GetPitayaUserIDData().user_id;
		}

		static int NodeState(int level)
		{
			// Levels are 12 to a map and numbered from 1: level 12 is map 1, place 12; level 13 is
			// map 2, place 1.
			int map = (level - 1) / 12 + 1, place = (level - 1) % 12 + 1;
			return GameObject.Find("WorldMapScreen/WorldMap/Root/Maps/Map" + map + "/Path/" + place + "/" + level).GetComponent<Animator>().GetInteger("state");
		}

		[Fact]
		public void ANewPlayerStartsOnTheWorldMapOfTheConfiguredLevelsWithTheHudShowingWhatTheyHold()
		{
			StartNewPlayer(300);

			var levels = CrossContext.firstContext.injectionBinder.GetInstance<ILevelList>().levels;
			// levelNum counts from 1 and IsMainLevel takes an index from 0; 24 main levels fill
			// two maps of 12.
			Assert.Equal(24, levels.Count(l => LevelType.IsMainLevel(l.levelNum - 1)));
			Assert.Equal("12", Text("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/12/12/Number"));
			Assert.Equal("13", Text("WorldMapScreen/WorldMap/Root/Maps/Map2/Path/1/13/Number"));
			Assert.Equal(WorldMapLevelView_New.Current, NodeState(1));
			Assert.Equal(WorldMapLevelView_New.Locked, NodeState(2));
			Assert.Equal("0", Text("AppHUDScreen/AppHUD/TopBar/Coins/Amount"));
			Assert.Equal("5", Text("AppHUDScreen/AppHUD/TopBar/Energy/Normal/Amount"));
		}

		[Fact]
		public void TheAppStartsAndBindServicesBindsTheComponentsOfTheServicesObject()
		{
			Scene.Create();
			StartTests.PassIntro();
			PlayerLoop.RunFrame();

			var binder = CrossContext.firstContext.injectionBinder;
			var services = GameObject.FindGameObjectWithTag("Services");
			Assert.Same(services.GetComponent<TickService>(), binder.GetInstance<ITickService>());
			Assert.Same(services.GetComponent<ConfigService>(), binder.GetInstance<IConfigService>());
			Assert.Same(services.GetComponent<UserDataService>(), binder.GetInstance<IUserDataService>());
		}
	
		[Fact]
		public void TheAppLogsInToTheGameServerAndLogsInAgainAsTheSameUserFromWhatItSaved()
		{
			GameServer server;
			string url = StartServer(out server);
			try
			{
				StartNewPlayer(10, url);
				string id = UserId();
				Assert.False(string.IsNullOrEmpty(id));

				// HEX4_DATA is unchanged, so the second start reads what the first saved and must
				// log in with the same id.
				StartApp(10, url);
				Assert.Equal(id, UserId());
			}
			finally
			{
				// Stopped even when an assertion fails, so the port and listener do not outlive
				// the test.
				server.Stop();
			}
		}
	}
}
