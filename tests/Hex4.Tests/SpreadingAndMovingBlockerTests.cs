using System.Linq;
using Alsanor.Hex4;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The spreading and moving blockers in their levels (levels 19 to 24 of normal_level_1), each level started from the map as a player
	// starts it (PlayTests.StartLevel) and played with a drag whose gems' colours the level fixes.
	[Collection(PlayerLoopCollection.Name)]
	public class SpreadingAndMovingBlockerTests : PlayerLoopTest
	{
		const string OBJECTIVE = "GameHUDScreen/GameHUD/TopBar/Objectives/ObjectiveStage/Amount";

		static int[] PlacesOf(ItemTypeId type)
		{
			var board = Game<IBoard>();
			// Places whose item has no ItemType are skipped.
			return Enumerable.Range(0, board.count).Where(i =>
			{
				var itemType = board.GetItemAt(LayerId.Items, i).GetComponent<ItemType>(CId.ItemType);
				return itemType != null && itemType.id == type;
			}).ToArray();
		}

		static string Objective()
		{
			return Text(OBJECTIVE);
		}

		[Fact]
		public void AMoveThatHitsNoViralLetsOneSpreadAndTheObjectiveCountsIt()
		{
			// level 19: 8 virals to clear
			PlayTests.StartLevel(19);
			Assert.Equal(8, PlacesOf(ItemTypeId.Viral).Length);
			Assert.Equal("8", Objective());

			// four pink gems at the top, far from the virals
			Program.Drag(BOARD + 20, BOARD + 27);
			PlayerLoop.RunFrames(300);

			// a viral took a gem beside it, and the objective has one more viral to clear (the HUD shows it at the next swap)
			Assert.Equal(4, Game<IObjectives>().GetColorCount(ColorId.Color1));
			// One viral spread into the gem beside it: 8 become 9.
			Assert.Equal(9, PlacesOf(ItemTypeId.Viral).Length);
			Assert.Equal(0, Game<IObjectives>().GetTypeCount(ItemTypeId.Viral));
			Assert.Equal(1, Game<IRound>().GetExtraWinningCondition(ItemTypeId.Viral));
		}

		[Fact]
		public void AMatchedClimberIsCountedAndTheOthersClimbOnePlaceUp()
		{
			// level 20: climbers at 57, 61, 65, 67, 8 to clear
			PlayTests.StartLevel(20);
			Assert.Equal(new[] { 57, 61, 65, 67 }, PlacesOf(ItemTypeId.Climber));
			Assert.Equal("8", Objective());

			// the red climber 57 with three red gems
			Program.Drag(BOARD + 56, BOARD + 63);
			// the climbers climb at the turn's end, after the refill's cascades
			PlayerLoop.RunFrames(900);

			Assert.Equal(1, Game<IObjectives>().GetTypeCount(ItemTypeId.Climber));
			Assert.Equal("7", Objective());
			// Climber 57 is cleared, and the other three each move up one row, 7 places: 61 to 54,
			// 65 to 58 and 67 to 60.
			Assert.Equal(new[] { 54, 58, 60 }, PlacesOf(ItemTypeId.Climber));
		}
	}
}
