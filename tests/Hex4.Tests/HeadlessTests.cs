using Alsanor.Hex4;
using Hex4.Host;
using Xunit;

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
			Assert.Equal(19, round.maxMoves - round.moves);
		}
	}
}
