// The headless game's example: `headless N FROM TO [FROM TO ...]` plays level N in a HeadlessGameView (the
// game's context with no views) inside the running app, as a replay check would: each swap goes to the game's
// own drag input, as the board's touch input hands it on, and the round's score, moves left and result are printed.
using System;
using System.Reflection;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace Hex4.Host
{
	public static class Headless
	{
		public static void Run(string[] words)
		{
			// a check beside the running app: the app's level (the open pre-start's, the map's) is again its own after it
			var levels = CrossContext.firstContext.injectionBinder.GetInstance<ILevelList>();
			int appLevelIndex = levels.currentLevelIndex, levelNum = int.Parse(words[1]);
			if (levelNum < 1 || levelNum > levels.levels.Count)
			{
				Console.WriteLine("no level " + words[1] + ": the levels are 1 to " + levels.levels.Count);
				return;
			}
			var game = Play(levelNum, Swaps(words));
			var round = game.GetInstance<IRound>();
			var phase = game.GetInstance<IGamePhases>().currentType;
			Console.WriteLine("headless level " + words[1] + ": score " + game.GetInstance<IScore>().amount
				+ ", moves left " + (round.maxMoves - round.moves)
				+ ", " + (phase == PhaseType.Winning ? "won" : phase == PhaseType.Losing ? "lost" : "playing"));
			// the game ends, as its caller drops it (GameContainerMediator): RemoveGame resets the app's game state, then its
			// context goes, and with it its commands on the app's signals
			game.GetInstance<RemoveGameSignal>().Dispatch();
			game.GetInstance<strange.extensions.context.api.IContext>().OnRemove();
			levels.currentLevelIndex = appLevelIndex;
		}

		static int[] Swaps(string[] words)
		{
			var swaps = new int[words.Length - 2];
			for (int i = 0; i < swaps.Length; i++) swaps[i] = int.Parse(words[i + 2]);
			return swaps;
		}

		// the level chosen as the map chooses it, its game started headless, each swap given once the game takes
		// input, and frames run until the board is still again; the game context's injection binder
		public static IInjectionBinder Play(int levelNum, int[] swaps)
		{
			CrossContext.firstContext.injectionBinder.GetInstance<ILevelList>().currentLevelIndex = levelNum - 1;
			var view = new HeadlessGameView();
			view.StartContext();
			var game = ((CrossContext)typeof(HeadlessContextView).GetField("_context", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).injectionBinder;
			var phases = game.GetInstance<IGamePhases>();
			// the round starts as the objectives banner starts it once the game has loaded
			WaitFor(phases, PhaseType.RenderInitialBoard);
			game.GetInstance<StartGameSignal>().Dispatch();
			for (int i = 0; i + 1 < swaps.Length; i += 2)
			{
				WaitFor(phases, PhaseType.ReceivingInput);
				// as the board's touch input does: a drag started on a place, then dragged onto its neighbour
				game.GetInstance<ICurrentMove>().dragStarted = true;
				game.GetInstance<HandleDragInputSignal>().Dispatch(new PairData(swaps[i], swaps[i + 1]));
				PlayerLoop.RunFrame();
			}
			WaitFor(phases, PhaseType.ReceivingInput);
			return game;
		}

		static void WaitFor(IGamePhases phases, PhaseType phase)
		{
			for (int i = 0; i < 1000 && phases.currentType != phase && phases.currentType != PhaseType.Winning && phases.currentType != PhaseType.Losing; i++)
				PlayerLoop.RunFrame();
		}
	}
}
