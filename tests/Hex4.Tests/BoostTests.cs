using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The boosts during a level: the bar under the board offers the level's boosts (levels_custom's stage_item) from the user's stock.
	[Collection(PlayerLoopCollection.Name)]
	public class BoostTests : PlayerLoopTest
	{
		const string BOOST1 = "BoostBar/Boost1";

		[Fact]
		public void ATileClearFromTheBoostBar_ClearsTheTappedTile_AndTakesOneFromTheUsersStock()
		{
			// level 5 has a gem at 38 (of a colour drawn at its start); its first boost is the tile clear, of which the player has 2
			PlayTests.StartLevel(5, 0, u => u.boosts[BoostType.TileClear].amount = 2);
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			ColorId color = Game<IBoard>().GetItemAt(LayerId.Items, 38).GetComponent<ItemColor>(CId.ItemColor).id;
			Assert.Equal(0, Game<IObjectives>().GetColorCount(color));
			Assert.Equal("2", Text(BOOST1 + "/AmountOrAdd/Amount/Label"));

			Program.Tap(BOOST1);
			PlayerLoop.RunFrames(30);
			Program.Tap(BOARD + 38);
			PlayerLoop.RunFrames(200);

			// the gem is cleared (the objectives count its colour) without a move, and one tile clear is gone from the stock
			Assert.True(Game<IObjectives>().GetColorCount(color) >= 1);
			Assert.Equal(0, Game<IRound>().moves);
			Assert.Equal(1, user.boosts[BoostType.TileClear].amount);
			Assert.Equal("1", Text(BOOST1 + "/AmountOrAdd/Amount/Label"));
		}
	}
}
