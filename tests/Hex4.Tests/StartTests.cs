using System;
using System.IO;
using System.Linq;
using Alsanor.Hex4;
using Hex4.Host;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
	[Collection(PlayerLoopCollection.Name)]
	public class StartTests : IDisposable
	{
		public StartTests()
		{
			PlayerLoop.Reset();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("HEX4_DATA", null);
		}

		// the app started as the host starts it, for a new player (an empty data folder)
		internal static void StartNewPlayer(int frames)
		{
			string data = Path.Combine(Path.GetTempPath(), "hex4-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("HEX4_DATA", data);
			Scene.Create();
			PlayerLoop.RunFrames(frames);
		}

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		static int NodeState(int level)
		{
			int map = (level - 1) / 12 + 1, place = (level - 1) % 12 + 1;
			return GameObject.Find("WorldMapScreen/WorldMap/Root/Maps/Map" + map + "/Path/" + place + "/" + level).GetComponent<Animator>().GetInteger("state");
		}

		[Fact]
		public void ANewPlayerStartsOnTheWorldMapOfTheConfiguredLevelsWithTheHudShowingWhatTheyHold()
		{
			StartNewPlayer(300);

			var levels = CrossContext.firstContext.injectionBinder.GetInstance<ILevelList>().levels;
			Assert.Equal(24, levels.Count(l => LevelType.IsMainLevel(l.levelNum - 1)));
			Assert.Equal("12", Text("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/12/12/Number"));
			Assert.Equal("13", Text("WorldMapScreen/WorldMap/Root/Maps/Map2/Path/1/13/Number"));
			Assert.Equal(WorldMapLevelView_New.Current, NodeState(1));
			Assert.Equal(WorldMapLevelView_New.Locked, NodeState(2));
			Assert.Equal("0", Text("AppHUDScreen/AppHUD/TopBar/Coins/Amount"));
			Assert.Equal("5", Text("AppHUDScreen/AppHUD/TopBar/Energy/Amount"));
		}

		[Fact]
		public void TheAppStartsAndBindServicesBindsTheComponentsOfTheServicesObject()
		{
			Scene.Create();
			PlayerLoop.RunFrame();

			var binder = CrossContext.firstContext.injectionBinder;
			var services = GameObject.FindGameObjectWithTag("Services");
			Assert.Same(services.GetComponent<TickService>(), binder.GetInstance<ITickService>());
			Assert.Same(services.GetComponent<ConfigService>(), binder.GetInstance<IConfigService>());
			Assert.Same(services.GetComponent<UserDataService>(), binder.GetInstance<IUserDataService>());
		}
	}
}
