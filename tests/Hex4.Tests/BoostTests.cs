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
		/// <summary>
		/// The first slot of the boost bar; the label under it shows how many of that boost the
		/// user holds.
		/// </summary>
		const string BOOST1 = "BoostBar/Boost1";

		[Fact]
		public void ATileClearFromTheBoostBar_ClearsTheTappedTile_AndTakesOneFromTheUsersStock()
		{
			// level 5 has a gem at 38 (of a colour drawn at its start); its first boost is the tile clear, of which the player has 2
			PlayTests.StartLevel(5, 0, u => u.boosts[BoostType.TileClear].amount = 2);
			// The user is read through the first context, whose cross-context bindings the game
			// contexts share, so this is the stock the level's bar takes from.
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			ColorId color = Game<IBoard>().GetItemAt(LayerId.Items, 38).GetComponent<ItemColor>(CId.ItemColor).id;
			// The colour's count starts at 0, so any count after the tap comes from the clear.
			Assert.Equal(0, Game<IObjectives>().GetColorCount(color));
			Assert.Equal("2", Text(BOOST1 + "/AmountOrAdd/Amount/Label"));

			// The boost is picked first and the tile it acts on second; the frame runs leave time
			// for each step to play out before the next tap and the asserts.
			Program.Tap(BOOST1);
			PlayerLoop.RunFrames(30);
			Program.Tap(BOARD + 38);
			PlayerLoop.RunFrames(200);

			// the gem is cleared (the objectives count its colour) without a move, and one tile clear is gone from the stock
			Assert.True(Game<IObjectives>().GetColorCount(color) >= 1);
			// Using a boost costs no move.
			Assert.Equal(0, Game<IRound>().moves);
			// The stock goes from 2 to 1, and the label below follows it.
			Assert.Equal(1, user.boosts[BoostType.TileClear].amount);
			Assert.Equal("1", Text(BOOST1 + "/AmountOrAdd/Amount/Label"));
		}

		[Fact]
		public void ABoostBoughtInTheSecondGameOfARun_ActsOnThatGamesBoard()
		{
			// a first game, left by Pause, Quit
			PlayTests.StartLevel(5, 0, u => u.HandleCoin(0, 100, 0));
			PlayTests.QuitFromPause(300);

			// level 5 again: its first boost, the tile clear, of which the player has none, bought and used on the dirt at 43
			PlayTests.StartFromMap(5);
			Program.Tap(BOOST1);
			PlayerLoop.RunFrames(60);
			Program.Tap("BoostPurchaseScreen/BoostPurchase/Content/Buy1");
			PlayerLoop.RunFrames(100);
			Program.Tap(BOARD + 43);
			PlayerLoop.RunFrames(200);

			Assert.Equal(1, Game<IObjectives>().GetTypeCount(ItemTypeId.Dirt));
			// 100 coins less the purchase leave 90, so Buy1 costs 10 coins.
			Assert.Equal(90, CrossContext.firstContext.injectionBinder.GetInstance<IUser>().coin);
		}

		[Fact]
		public void TheStartBombBoughtOnThePreStart_IsABombOnTheBoardSoonAfterTheStart()
		{
			// level 4's pre-start offers the start bomb (Item2, 400 coins), bought before its Start
			StartTests.SaveUser(3, user =>
			{
				// Level 4 must be unlocked for its map node to open the pre-start.
				user.max_lock_level = 4;
				user.energy = 5;
				// 650 coins cover the 400 of the start bomb.
				user.HandleCoin(0, 650, 0);
			});
			StartTests.StartApp(60);
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/4/4");
			PlayerLoop.RunFrames(60);
			Program.Tap("PreStartScreen/PreStart/Items/Item2");
			PlayerLoop.RunFrames(30);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(500);

			var board = Game<IBoard>();
			// Exactly one bomb, the one bought; no other should be on the board.
			Assert.Single(board.allIndices, i => board.GetItemAt(LayerId.Items, i).GetComponent<ItemType>(CId.ItemType).id == ItemTypeId.Bomb);
		}
	}
}
