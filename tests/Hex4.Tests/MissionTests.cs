using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A mission done by a won level, claimed from the missions' panel of the bar under the map.
	[Collection(PlayerLoopCollection.Name)]
	public class MissionTests : PlayerLoopTest
	{
		const string MISSIONS = "BottomAppHUDScreen/BottomAppHUD/Missions/Bg/Node/";
		const string COINS = "AppHUDScreen/AppHUD/TopBar/Coins/Amount";

		/// <summary>
		/// The panel gets 60 frames to open before its Normal tab is tapped, and the tab gets 10
		/// before the grid is searched.
		/// </summary>
		static void OpenNormalMissions()
		{
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Mission");
			PlayerLoop.RunFrames(60);
			Program.Tap(MISSIONS + "NormalTab");
			PlayerLoop.RunFrames(10);
		}

		[Fact]
		public void AMissionDoneByAWonLevelIsClaimedOnceForItsReward()
		{
			// level 2 won (mission 1: clear level 2, reward 121: 500 coins), back on the map
			PlayTests.StartLevel(2);
			Program.Drag(BOARD + 38, BOARD + 45);
			PlayerLoop.RunFrames(1100);
			Program.Tap("VictoryScreen/Victory/Panel/Next");
			PlayerLoop.RunFrames(300);
			// the missions open at level 2: their unlock message
			Program.Tap("CommonViewScreen/Common/Unlock/Ok");
			PlayerLoop.RunFrames(60);
			// The user is read after the unlock message is dismissed, so coins already counts the
			// level's own winnings and holds only the claim's 500 on top.
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			int coins = user.coin;

			OpenNormalMissions();
			Program.Tap(MISSIONS + "NormalGrid/1001/Get");
			PlayerLoop.RunFrames(120);
			Assert.Equal("X500", GameObject.Find("CommonViewScreen/Common/Item/Num").GetComponent<UILabel>().text);
			Program.Tap("CommonViewScreen/Common/Item/Ok");
			PlayerLoop.RunFrames(60);
			Assert.Equal(coins + 500, user.coin);
			// The claim is checked in three places (the model, the top bar's label and the saved
			// user), so a reward that updates only one of them fails.
			Assert.Equal((coins + 500).ToString(), GameObject.Find(COINS).GetComponent<UILabel>().text);
			var saved = Saved();
			Assert.Equal(coins + 500, saved.coin);

			// closed and opened again, the claimed mission is no longer offered
			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Missions/Collider");
			PlayerLoop.RunFrames(120);
			OpenNormalMissions();
			Assert.Null(GameObject.Find(MISSIONS + "NormalGrid/1001"));
			// Mission 2002 must still be listed, so the missing 1001 cannot come from a grid that
			// was never built.
			Assert.NotNull(GameObject.Find(MISSIONS + "NormalGrid/2002"));
			Assert.Equal(coins + 500, user.coin);
		}
	}
}
