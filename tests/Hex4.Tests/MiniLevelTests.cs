using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A mini level chosen from the map's mini level entry, started from its pre-start, won on the board: its victory.
	[Collection(PlayerLoopCollection.Name)]
	public class MiniLevelTests : PlayerLoopTest
	{
		const string VICTORY = "MiniVictoryScreen/MiniVictory/Panel/";

		// a player who has won levels 1-4 with 3 stars (mini 901 asks for 4 levels and 9 stars of its theme) taps the
		// map's mini level entry (it unlocks, and opens the mini level 2 s later), its Start, and the pre-start's Start
		internal static void StartMiniLevel()
		{
			StartTests.SaveUser(4, user =>
			{
				// max_lock_level 5: levels 1-4 won and the next one open.
				user.max_lock_level = 5;
				user.energy = 5;
			});
			StartTests.StartApp(60);
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map1/MiniLevel");
			// The 200 frames cover the 2 s until the mini level opens.
			PlayerLoop.RunFrames(200);
			Program.Tap("MiniLevelScreen/MiniLevel/Start");
			PlayerLoop.RunFrames(100);
			Program.Tap("MiniPreStartScreen/MiniPreStart/Start");
			PlayerLoop.RunFrames(500);
		}

		[Fact]
		public void AMiniLevelWonFromItsEntryShowsTheGamesScoreAndSavesItsReward()
		{
			StartMiniLevel();
			var app = CrossContext.firstContext.injectionBinder;
			int coins = app.GetInstance<IUser>().coin;
			// mini 901's first level (n 999): its goal is 4 light blue gems, the four around place 45
			Program.Drag(BOARD + 38, BOARD + 45);
			// 1200 frames for the cascades and the victory screen.
			PlayerLoop.RunFrames(1200);
			int score = app.GetInstance<IUIState>().victoryView.totalScore;
			Assert.True(score > 0);
			// the label is the score as the game writes it ("#4#5#,#1#9#0")
			Assert.Equal(score.ToString(), Text(VICTORY + "Score/Amount").Replace("#", "").Replace(",", ""));
			// The coin label is parsed as plain digits.
			int reward = int.Parse(Text(VICTORY + "Award/Coin/Amount"));
			Assert.True(reward > 0);
			Program.Tap(VICTORY + "Close");
			PlayerLoop.RunFrames(200);
			// The victory's Close returns to the mini level screen, not the map.
			Assert.NotNull(GameObject.Find("MiniLevelScreen/MiniLevel"));

			// the save holds the mini's score and the coins won
			var saved = Saved();
			// One score for each level of mini 901 won, in order.
			Assert.Equal(new[] { score }, saved.miniLevelData.GetLevelScoresByID(901));
			Assert.Equal(coins + reward, saved.coin);

			// the mini's second level, won by the largest match at each move: its Close saves it too
			Program.Tap("MiniLevelScreen/MiniLevel/Start");
			PlayerLoop.RunFrames(100);
			Program.Tap("MiniPreStartScreen/MiniPreStart/Start");
			PlayerLoop.RunFrames(500);
			PlayTests.PlayUntil("MiniVictoryScreen/MiniVictory");
			int second = app.GetInstance<IUIState>().victoryView.totalScore;
			Program.Tap(VICTORY + "Close");
			PlayerLoop.RunFrames(200);
			// The second level's score is added after the first.
			Assert.Equal(new[] { score, second }, Saved().miniLevelData.GetLevelScoresByID(901));
			// The saved coins match those in memory, so the second reward is saved too.
			Assert.Equal(app.GetInstance<IUser>().coin, Saved().coin);
		}
	}
}
