using Alsanor.Hex4;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The breakable blockers: a combo beside them takes their hitpoints, and the level's type objectives count them.
	[Collection(PlayerLoopCollection.Name)]
	public class BreakableBlockerTests : PlayerLoopTest
	{
		/// <summary>
		/// The item-layer entity at that board index.
		/// </summary>
		static Entitas.Entity Item(int index)
		{
			return Game<IBoard>().GetItemAt(LayerId.Items, index);
		}

		[Fact]
		public void ACombo_BesideDirtAndLayeredItems_TakesAHitpointOfEach_AndTheObjectivesCountThem()
		{
			// level 13 starts with fixed colours: the red gem at 52 swapped down to 59 makes the red combo 56-59 just above
			// the dirt row (63: 1 hitpoint, 64: 2, 65: 1) and beside the layered item at 50
			PlayTests.StartLevel(13);
			var objectives = Game<IObjectives>();
			// 64 must start with 2 hitpoints for the check below to show that a single hit was
			// taken.
			Assert.Equal(2, Item(64).GetComponent<Hitpoints>(CId.Hitpoints).amount);
			Assert.Equal(ItemTypeId.Dirt, Item(63).GetComponent<ItemType>(CId.ItemType).id);

			Program.Drag(BOARD + 52, BOARD + 59);
			// 300 frames let the combo, the hits and the refill settle before the asserts.
			PlayerLoop.RunFrames(300);

			// the dirt of 1 hitpoint at 63 is gone, the one of 2 at 64 has 1 left; the layered item at 50 (2) is hit too
			Assert.NotEqual(ItemTypeId.Dirt, Item(63).GetComponent<ItemType>(CId.ItemType).id);
			Assert.Equal(ItemTypeId.Dirt, Item(64).GetComponent<ItemType>(CId.ItemType).id);
			Assert.Equal(1, Item(64).GetComponent<Hitpoints>(CId.Hitpoints).amount);
			// 63, 64 and 65 each take one hit: 1 + 1 + 1 = 3, although 64 is still dirt.
			Assert.Equal(3, objectives.GetTypeCount(ItemTypeId.Dirt));
			// At least 1, as the refill may bring more combos beside 50.
			Assert.True(objectives.GetTypeCount(ItemTypeId.Layered) >= 1);
			// The swap counts as one move.
			Assert.Equal(1, Game<IRound>().moves);
		}
	}
}
