using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A level won from the start as the host plays it: the won banner, the last hurrah, the victory, back to the map.
	[Collection(PlayerLoopCollection.Name)]
	public class VictoryTests : PlayerLoopTest
	{
		[Fact]
		public void ALevelWonSavesItsScoreAndStarsAndOpensTheNextLevelOnTheMap()
		{
			PlayTests.StartLevel(2);
			// level 2's goal is 4 red gems: the four around place 45; then the won banner, the last hurrah, the victory
			Program.Drag(BOARD + 38, BOARD + 45);
			// 1100 frames cover the won banner, the last hurrah and the victory screen before Next
			// is tapped.
			PlayerLoop.RunFrames(1100);
			var victory = CrossContext.firstContext.injectionBinder.GetInstance<IUIState>().victoryView;
			// The score and stars are read from the victory view, to be checked against the save
			// and the map.
			int score = victory.totalScore, stars = victory.totalStars;
			Assert.InRange(stars, 1, 3);
			Assert.NotNull(GameObject.Find("VictoryScreen/Victory/Panel/Score/Amount"));
			Program.Tap("VictoryScreen/Victory/Panel/Next");
			PlayerLoop.RunFrames(300);

			// the save holds the level's score and stars
			var saved = Saved();
			// Level 2 is saved at index 1, since the save counts levels from 0.
			Assert.Equal(score, saved.GetScore(1));
			Assert.Equal(stars, saved.GetStars(1));
			// the map shows them, and level 3 is open
			Assert.Equal(stars, GameObject.Find("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/2/2").GetComponent<Animator>().GetInteger("state"));
			Assert.Equal(WorldMapLevelView_New.Current, GameObject.Find("WorldMapScreen/WorldMap/Root/Maps/Map1/Path/3/3").GetComponent<Animator>().GetInteger("state"));
		}
	}
}
