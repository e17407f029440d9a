using Alsanor.Hex4;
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
			PlayTests.StartLevel(3, 100);
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			// a player who has revived before (the first extra moves ever are free)
			user.reviveTimes = 1;

			// level 3: one move (and the pre-start's bonus moves), a fixed board that nothing refills, 12 red gems to
			// collect of the 5 it holds; each drag makes a cluster of 4, the last one spends the last move
			foreach (var drag in new[] { new[] { 7, 15 }, new[] { 16, 17 }, new[] { 31, 25 } })
			{
				Program.Drag(BOARD + drag[0], BOARD + drag[1]);
				PlayerLoop.RunFrames(300);
			}
			Assert.Equal("0", Text(HUD + "Moves/Amount"));
			Assert.Equal("10", Text("ExtraMovesScreen/ExtraMoves/Buy/Price"));

			Program.Tap("ExtraMovesScreen/ExtraMoves/Buy");
			PlayerLoop.RunFrames(200);
			Assert.Equal("5", Text(HUD + "Moves/Amount"));
			Assert.Equal(90, user.currency);
			Assert.Null(GameObject.Find("ExtraMovesScreen/ExtraMoves"));
		}
	}
}
