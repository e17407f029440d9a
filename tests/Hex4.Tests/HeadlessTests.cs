using Alsanor.Hex4;
using Hex4.Host;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The headless game: level 1 played by its moves with no views, inside the app as the host runs it.
	[Collection(PlayerLoopCollection.Name)]
	public class HeadlessTests : PlayerLoopTest
	{
		[Fact]
		public void AMatchingSwapScoresAndTakesAMove()
		{
			StartTests.StartNewPlayer(300);
			// 38 -> 45 lines up 4 red on level 1
			var game = Headless.Play(1, new[] { 38, 45 });
			var round = game.GetInstance<IRound>();
			// the round began with no score and level 1's 20 moves
			Assert.True(game.GetInstance<IScore>().amount > 0);
			// maxMoves 20 less the 1 move taken: 19.
			Assert.Equal(19, round.maxMoves - round.moves);
		}

		[Fact]
		public void AfterAHeadlessGameTheGameFromTheMapHasItsBoard()
		{
			// a new player's map opens level 1's pre-start; a headless game of level 2 is played and ended before its Start,
			// and one of a level the list lacks is refused
			StartTests.StartNewPlayer(300);
			// The arguments as the host's command line: the mode, the level, then the swap's two
			// places.
			Headless.Run(new[] { "headless", "2", "38", "45" });
			// After both runs, the game from the map must still have level 1's board.
			Headless.Run(new[] { "headless", "99", "38", "45" });
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
			Program.Drag(BOARD + 38, BOARD + 45);
			PlayerLoop.RunFrames(200);
			// level 1's red 12, less the 4 of that swap
			Assert.Equal("8", Text("GameHUDScreen/GameHUD/TopBar/Objectives/ObjectiveStage/Amount"));
		}
	}
}
