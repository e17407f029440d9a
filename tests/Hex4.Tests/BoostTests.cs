using System;
using System.Reflection;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The boosts during a level: the bar under the board offers the level's boosts (levels_custom's stage_item) from the user's stock.
	[Collection(PlayerLoopCollection.Name)]
	public class BoostTests : IDisposable
	{
		const string BOARD = "GameScreen/Context/Board/TouchCollider_";
		const string BOOST1 = "BoostBar/Boost1";

		public BoostTests()
		{
			PlayerLoop.Reset();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("HEX4_DATA", null);
		}

		// the game context's models, as its commands are injected with them
		static T Game<T>()
		{
			var view = UnityEngine.Object.FindObjectOfType<GameContextView>();
			var context = typeof(Alsanor.Hex4.ContextView).GetField("_context", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
			var binder = (IInjectionBinder)context.GetType().GetProperty("injectionBinder").GetValue(context);
			return (T)binder.GetInstance(typeof(T));
		}

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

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
