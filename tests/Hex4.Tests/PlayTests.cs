using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// A level started from the map as a player starts it, and played with drags on the board.
	[Collection(PlayerLoopCollection.Name)]
	public class PlayTests : PlayerLoopTest
	{
		const string HUD = "GameHUDScreen/GameHUD/TopBar/";

		// a new player: the map opens level 1's pre-start, whose start leads through the loading screen to the board
		internal static void StartLevelOne()
		{
			// A new player's start stops at level 1's pre-start after 300 frames; the start then
			// gets 400 to pass the loading screen.
			StartTests.StartNewPlayer(300);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
		}

		// a player who has won the levels before this one (with diamonds of their own, and what prepare gives the save) taps it on the map and starts it from its pre-start
		internal static void StartLevel(int level, int diamonds = 0, Action<User> prepare = null)
		{
			StartTests.SaveUser(level - 1, user =>
			{
				user.max_lock_level = level;
				user.energy = 5;
				user.HandleCurrency(diamonds);
				if (prepare != null) prepare(user);
			});
			StartTests.StartApp(60);
			StartFromMap(level);
		}

		// the level tapped on the map and started from its pre-start
		internal static void StartFromMap(int level)
		{
			// There are 12 levels to a map: level 12 is Map1 place 12, and level 13 is Map2 place
			// 1.
			int map = (level - 1) / 12 + 1, place = (level - 1) % 12 + 1;
			Program.Tap("WorldMapScreen/WorldMap/Root/Maps/Map" + map + "/Path/" + place + "/" + level);
			PlayerLoop.RunFrames(60);
			Program.Tap("PreStartScreen/PreStart/EnergyStart");
			PlayerLoop.RunFrames(400);
		}

		// the game left by its Pause and the pause's Quit, and frames run after it
		internal static void QuitFromPause(int frames)
		{
			Program.Tap("GameHUDScreen/GameHUD/TopBar/Pause");
			PlayerLoop.RunFrames(60);
			Program.Tap("PauseScreen/Pause/Quit");
			PlayerLoop.RunFrames(frames);
		}

		// every move (or count of them) spent on the smallest match highest on the board (the fewest cascades), until the moves run out
		internal static void SpendMoves(int count = 40)
		{
			for (int i = 0; i < count; i++)
			{
				// Waits up to 2000 frames for input or for the extra-moves offer; that offer means
				// the moves have run out, so the loop returns.
				for (int f = 0; f < 2000 && Game<IGamePhases>().currentType != PhaseType.ReceivingInput && GameObject.Find("ExtraMovesScreen/ExtraMoves") == null; f++)
					PlayerLoop.RunFrame();
				if (GameObject.Find("ExtraMovesScreen/ExtraMoves") != null) return;
				var moves = new List<PossibleMove>();
				Game<FindPossibleMovesSignal>().Dispatch(moves, Game<IBoard>().allIndices, false);
				// The order is fewest gems matched, ties broken by the lowest origin, so the same
				// board always gets the same move.
				var move = moves.OrderBy(m => m.resultingCombos.Sum(c => c.items.Count)).ThenBy(m => m.move.origin).First().move;
				Program.Drag(BOARD + move.origin, BOARD + move.target);
				PlayerLoop.RunFrames(20);
			}
		}

		// the largest match the board offers, move after move, until the result at resultPath shows (at most 30 moves)
		internal static void PlayUntil(string resultPath)
		{
			for (int i = 0; i < 30 && GameObject.Find(resultPath) == null; i++)
			{
				// Frames spent waiting still count toward the 30 tries.
				if (Game<IGamePhases>().currentType != PhaseType.ReceivingInput) { PlayerLoop.RunFrames(100); continue; }
				var moves = new List<PossibleMove>();
				Game<FindPossibleMovesSignal>().Dispatch(moves, Game<IBoard>().allIndices, false);
				// First throws if the board offers no possible move.
				var move = moves.OrderByDescending(m => m.resultingCombos.Sum(c => c.items.Count)).First().move;
				Program.Drag(BOARD + move.origin, BOARD + move.target);
				PlayerLoop.RunFrames(300);
			}
		}

		[Fact]
		public void ASwapThatMatchesClearsTheGemsScoresAndUsesAMove_OneThatDoesNotChangesNothing()
		{
			StartLevelOne();
			// The level start took one energy.
			Assert.Equal(4, CrossContext.firstContext.injectionBinder.GetInstance<IUser>().energy);
			string moves = Text(HUD + "Moves/Amount");
			string score = Text(HUD + "Score/Amount");
			// The objective drops from 12 to 8 when the four red gems clear, one for each gem.
			Assert.Equal("12", Text(HUD + "Objectives/ObjectiveStage/Amount"));

			// on level 1's fixed board places 8 and 9 make no match: swapped back, nothing changes
			Program.Drag(BOARD + 8, BOARD + 9);
			PlayerLoop.RunFrames(100);
			Assert.Equal(moves, Text(HUD + "Moves/Amount"));
			Assert.Equal(score, Text(HUD + "Score/Amount"));

			// four red gems around place 45
			Program.Drag(BOARD + 38, BOARD + 45);
			PlayerLoop.RunFrames(200);
			Assert.Equal((int.Parse(moves) - 1).ToString(), Text(HUD + "Moves/Amount"));
			Assert.Equal("8", Text(HUD + "Objectives/ObjectiveStage/Amount"));
			Assert.NotEqual(score, Text(HUD + "Score/Amount"));
		}
	}
}
