using System;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Hex4.Host;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A level started from the map as a player starts it, and played with drags on the board.
	[Collection(PlayerLoopCollection.Name)]
	public class PlayTests : IDisposable
	{
		const string BOARD = "GameScreen/Context/Board/TouchCollider_";
		const string HUD = "GameHUDScreen/GameHUD/TopBar/";

		public PlayTests()
		{
			PlayerLoop.Reset();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("HEX4_DATA", null);
		}

		// a new player: the map opens level 1's pre-start, whose start leads through the loading screen to the board
		internal static void StartLevelOne()
		{
			StartTests.StartNewPlayer(300);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
		}

		// a player who has won the levels before this one (with diamonds of their own, and what prepare gives the save) taps it on the map and starts it from its pre-start
		internal static void StartLevel(int level, int diamonds = 0, Action<User> prepare = null)
		{
			Environment.SetEnvironmentVariable("HEX4_DATA", StartTests.NewFolder());
			var user = new User();
			for (int i = 0; i < level - 1; i++)
			{
				user.SetScore(i, 1000);
				user.SetStars(i, 3);
			}
			user.max_lock_level = level;
			user.energy = 5;
			user.HandleCurrency(diamonds);
			if (prepare != null) prepare(user);
			new GameObject("Save").AddComponent<UserDataService>().WriteToDisk(user.ExportLocal());
			PlayerLoop.Reset();
			Scene.Create();
			StartTests.PassIntro();
			PlayerLoop.RunFrames(60);
			int map = (level - 1) / 12 + 1, place = (level - 1) % 12 + 1;
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map" + map + "/Path/" + place + "/" + level);
			PlayerLoop.RunFrames(60);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
		}

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void ASwapThatMatchesClearsTheGemsScoresAndUsesAMove_OneThatDoesNotChangesNothing()
		{
			StartLevelOne();
			Assert.Equal(4, CrossContext.firstContext.injectionBinder.GetInstance<IUser>().energy);
			string moves = Text(HUD + "Moves/Amount");
			string score = Text(HUD + "Score/Amount");
			Assert.Equal("12", Text(HUD + "Objectives/ObjectiveStage/Amount"));

			// on level 1's fixed board places 8 and 9 make no match: swapped back, nothing changes
			Program.Drag(BOARD + 8, BOARD + 9);
			PlayerLoop.RunFrames(100);
			Assert.Equal(moves, Text(HUD + "Moves/Amount"));
			Assert.Equal(score, Text(HUD + "Score/Amount"));

			// four red gems around place 45
			Program.Drag(BOARD + 38, BOARD + 45);
			PlayerLoop.RunFrames(200);
			Assert.Equal((int.Parse(moves) - 1).ToString(), Text(HUD + "Moves/Amount"));
			Assert.Equal("8", Text(HUD + "Objectives/ObjectiveStage/Amount"));
			Assert.NotEqual(score, Text(HUD + "Score/Amount"));
		}
	}
}
