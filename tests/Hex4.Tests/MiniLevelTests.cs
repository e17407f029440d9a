using System;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Hex4.Host;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A mini level chosen from the map's mini level entry, started from its pre-start, won on the board: its victory.
	[Collection(PlayerLoopCollection.Name)]
	public class MiniLevelTests : IDisposable
	{
		const string BOARD = "GameScreen/Context/Board/TouchCollider_";
		const string VICTORY = "MiniVictoryScreen/MiniVictory/Panel/";

		public MiniLevelTests()
		{
			PlayerLoop.Reset();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("HEX4_DATA", null);
		}

		// a player who has won levels 1-4 with 3 stars (mini 901 asks for 4 levels and 9 stars of its theme) taps the
		// map's mini level entry (it unlocks, and opens the mini level 2 s later), its Start, and the pre-start's Start
		internal static void StartMiniLevel()
		{
			Environment.SetEnvironmentVariable("HEX4_DATA", StartTests.NewFolder());
			var user = new User();
			for (int i = 0; i < 4; i++)
			{
				user.SetScore(i, 1000);
				user.SetStars(i, 3);
			}
			user.max_lock_level = 5;
			user.energy = 5;
			new GameObject("Save").AddComponent<UserDataService>().WriteToDisk(user.ExportLocal());
			PlayerLoop.Reset();
			Scene.Create();
			StartTests.PassIntro();
			PlayerLoop.RunFrames(60);
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map1/MiniLevel");
			PlayerLoop.RunFrames(200);
			Program.Tap("MiniLevelScreen/MiniLevel/Start");
			PlayerLoop.RunFrames(100);
			Program.Tap("MiniPreStartScreen/MiniPreStart/Start");
			PlayerLoop.RunFrames(500);
		}

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void AMiniLevelWonFromItsEntryShowsTheGamesScoreAndSavesItsReward()
		{
			StartMiniLevel();
			var app = CrossContext.firstContext.injectionBinder;
			int coins = app.GetInstance<IUser>().coin;
			// mini 901's first level (n 999): its goal is 4 light blue gems, the four around place 45
			Program.Drag(BOARD + 38, BOARD + 45);
			PlayerLoop.RunFrames(1200);
			int score = app.GetInstance<IUIState>().victoryView.totalScore;
			Assert.True(score > 0);
			// the label is the score as the game writes it ("#4#5#,#1#9#0")
			Assert.Equal(score.ToString(), Text(VICTORY + "Score/Amount").Replace("#", "").Replace(",", ""));
			int reward = int.Parse(Text(VICTORY + "Award/Coin/Amount"));
			Assert.True(reward > 0);
			Program.Tap(VICTORY + "Close");
			PlayerLoop.RunFrames(200);
			Assert.NotNull(GameObject.Find("MiniLevelScreen/MiniLevel"));

			// the save holds the mini's score and the coins won
			var saved = new User();
			saved.UpdateLocal(new GameObject("Load").AddComponent<UserDataService>().LoadFromDisk());
			Assert.Equal(new[] { score }, saved.miniLevelData.GetLevelScoresByID(901));
			Assert.Equal(coins + reward, saved.coin);
		}
	}
}
