using System.Linq;
using Alsanor.Hex4;
using Newtonsoft.Json.Linq;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A level lost as the host plays it: its moves spent without its goal, the extra moves offered, bought and added.
	[Collection(PlayerLoopCollection.Name)]
	public class DefeatTests : PlayerLoopTest
	{
		const string HUD = "GameHUDScreen/GameHUD/TopBar/";

		[Fact]
		public void ALevelLostOffersExtraMoves_BoughtTheyAreAddedAndTheirPriceTaken()
		{
			PlayTests.StartLevel(22, 100);
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			// a player who has revived before (the first extra moves ever are free)
			user.reviveTimes = 1;

			// level 22: two wheels at the bottom to complete, which matches high on the board don't reach
			PlayTests.SpendMoves();
			Assert.Equal("0", Text(HUD + "Moves/Amount"));
			// The price of a revive after the first.
			Assert.Equal("10", Text("ExtraMovesScreen/ExtraMoves/Buy/Price"));

			Program.Tap("ExtraMovesScreen/ExtraMoves/Buy");
			PlayerLoop.RunFrames(200);
			// The 5 bought moves on the spent 0.
			Assert.Equal("5", Text(HUD + "Moves/Amount"));
			// 100 currency less the price of 10: 90.
			Assert.Equal(90, user.currency);
			Assert.Null(GameObject.Find("ExtraMovesScreen/ExtraMoves"));
		}

		[Fact]
		public void ALevelGivenUpEndsALostRoundThatIsTracked_AQuitWithMovesLeftShowsTheSurrender()
		{
			PlayTests.StartLevel(22);
			PlayTests.SpendMoves();

			// the extra moves refused: the defeat, and the round's end tracked once, lost
			Program.Tap("ExtraMovesScreen/ExtraMoves/Continue");
			PlayerLoop.RunFrames(100);
			Assert.NotNull(GameObject.Find("DefeatScreen/Defeat"));
			// Single: exactly one eor event; a second tracked end of the round fails it.
			var end = (JObject)TrackingTests.Tracked().Single(e => (string)e["name"] == "eor")["data"];
			// Outcome 0 for the lost round.
			Assert.Equal(0, (int)end["outcome"]);
			Assert.Equal(1, (int)end["tl_rounds"]);

			// the level again from the defeat; quit from the pause after a move: the surrender, not the map
			Program.Tap("DefeatScreen/Defeat/Retry");
			PlayerLoop.RunFrames(200);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
			// One move spent, so the quit below comes with moves left.
			PlayTests.SpendMoves(1);
			PlayerLoop.RunFrames(300);
			// Game stays under the surrender; the map is not shown.
			PlayTests.QuitFromPause(100);
			Assert.Equal("Game|GameHUD|Surrender", CrossContext.firstContext.injectionBinder.GetInstance<IUIFlow>().screenStack);
		}
	}
}
