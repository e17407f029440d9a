using Alsanor.Hex4;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The boss: level 10's slime, hit by a combo beside it.
	[Collection(PlayerLoopCollection.Name)]
	public class BossTests : PlayerLoopTest
	{
		[Fact]
		public void AComboBesideTheBossTakesItsSizeOffTheBossHitpointsAndCountsAHit()
		{
			PlayTests.StartLevel(10);
			var board = Game<IBoard>();
			var level = Game<ILevel>();
			var objectives = Game<IObjectives>();
			// The slime's pivot sits at 24; 25 and 31 are its other parts.
			Assert.True(board.GetItemAt(LayerId.Items, 24).HasComponent(CId.BossPivot));
			// The boss objective is 20 hitpoints.
			Assert.Equal(20, level.typeWinningConditions[ItemTypeId.Boss]);
			Assert.Equal(0, objectives.GetTypeCount(ItemTypeId.Boss));

			// the gem of place 18 to 26 makes four of Color0 (20, 26, 32, 33) beside the slime's parts 25 and 31;
			// 15 frames: the combo is handled, the refill's cascades are not yet
			Program.Drag(BOARD + 18, BOARD + 26);
			PlayerLoop.RunFrames(15);
			// One combo beside the slime counts as one hit, whatever its size.
			Assert.Equal(1, objectives.GetTypeCount(ItemTypeId.BossHit));
			// The hit takes the combo's size off: four gems, 4 hitpoints.
			Assert.Equal(4, objectives.GetTypeCount(ItemTypeId.Boss));
			// 20 − 4 leaves 16 hitpoints.
			Assert.Equal(16, level.typeWinningConditions[ItemTypeId.Boss] - objectives.GetTypeCount(ItemTypeId.Boss));
			// The pivot is still at 24: the slime survives the hit and has not moved.
			Assert.True(board.GetItemAt(LayerId.Items, 24).HasComponent(CId.BossPivot));
		}
	}
}
