using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// Level 1's tutorial, as a new player meets it: its speech bubble over the board and the one move it lets through.
	[Collection(PlayerLoopCollection.Name)]
	public class TutorialTests : PlayerLoopTest
	{
		const string BUBBLE = "TutorialUIScreen/TutorialUI/SpeechBubble/Label";
		const string MOVES = "GameHUDScreen/GameHUD/TopBar/Moves/Amount";

		[Fact]
		public void LevelOneShowsItsTutorialAndTheMoveItAsksForAdvancesIt()
		{
			PlayTests.StartLevelOne();
			var texts = CrossContext.firstContext.injectionBinder.GetInstance<ILocalizationService>();
			// the step that holds the board: its text, and every place covered but the two of its move
			Assert.Equal(texts.GetText("tutorial_level1_step2"), Text(BUBBLE));
			// Place 8 is covered, while place 38, where the move starts, is left open.
			Assert.NotNull(GameObject.Find("GameScreen/Context/Board/TutorialCoverPrefab_8"));
			Assert.Null(GameObject.Find("GameScreen/Context/Board/TutorialCoverPrefab_38"));
			// Moves left are read before the move, so the check below proves the move cost exactly
			// one.
			string moves = Text(MOVES);

			Program.Drag(BOARD + 38, BOARD + 45);
			// 300 frames let the move resolve before the tutorial's next step is checked.
			PlayerLoop.RunFrames(300);
			Assert.Equal(texts.GetText("tutorial_level1_step3"), Text(BUBBLE));
			Assert.Equal((int.Parse(moves) - 1).ToString(), Text(MOVES));
		}
	}
}
