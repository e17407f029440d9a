/*
 * Decides whether the swap between move.origin and move.target stands and, if it does, drives the
 * rest of the turn. Each cell is first checked for AlwaysSwappable, which tags it with an
 * Activated component naming its partner. FindCombosSignal then fills a combo list for the pair.
 * An accepted swap, meaning any combo or any always-swappable item, clears the illegal-move count,
 * books the move in InitMove, feeds the combos to the passive-skill data and dispatches
 * ProcessCombosSignal. A rejected swap raises the illegal-move count, which may show a hint, and
 * dispatches RevertSwappingSignal.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4
{
	public class CheckSwapping : Command
	{
		[Inject]
		public ICurrentMove move { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public ITutorial tutorial { get; set; }

		[Inject]
		public TutorialGemSwapSignal tutorialGemSwap { get; set; }

		[Inject]
		public FindCombosSignal findCombos { get; set; }

		[Inject]
		public RevertSwappingSignal revertSwapping { get; set; }

		[Inject]
		public ProcessCombosSignal processCombos { get; set; }

		[Inject]
		public HandleDroppingSignal handleDropping { get; set; }

		[Inject]
		public UpdateGameUISignal updateGameUI { get; set; }

		[Inject]
		public ResetHintSignal resetHint { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public PostSwapCompanionSignal postSwapCompanion { get; set; }

		[Inject]
		public BoostPostSwapCompanionSignal boostPostSwapCompanion { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public ShowHintMessageSignal showHintMessage { get; set; }

		[Inject]
		public ILocalizationService localizationService { get; set; }

		[Inject]
		public IBoss boss { get; set; }

        [Inject]
        public ReloadAfterSwap reloadOnTurnEndSystem { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        [Inject]
        public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation { get; set; }

        [Inject]
        public ICompanion companion { get; set; }
        [Inject]
        public PlayOutMovesSignal playMovesAnimation { get; set; }

        public override void Execute()
		{
			// Two separate calls ensure both cells get tagged; folding them into one || expression
			// would skip the target whenever the origin matches.
			var originIsAlwaysSwappable = HandleIsAlwaysSwappable(move.origin, move.target);
			var targetIsAlwaysSwappable = HandleIsAlwaysSwappable(move.target, move.origin);

			// The list is read straight after Dispatch, so this relies on the signal's listener
			// filling it synchronously.
			var combos = FindCombos(move.origin, move.target);
			var isAlwaysSwappable = originIsAlwaysSwappable || targetIsAlwaysSwappable;
			if (combos.Count > 0 || isAlwaysSwappable)
			{
				round.illegalMoves = 0;
				round.lastActionType = LastActionType.Swap;
				InitMove();
                passiveSkillDataPerRound_Game.ResetAtCombo();
                for (int i = 0; i < combos.Count; i++)
                {

                    passiveSkillDataPerRound_Game.UpdateFirstCombo(combos[i]);
                }
                round.isUserDrag = true;
				processCombos.Dispatch(combos);
				if (tutorial.isActive)
				{
					tutorialGemSwap.Dispatch();
				}
			}
			else
			{
				IncreaseIllegalMoves();
				revertSwapping.Dispatch();
			}
		}

		/// <summary>
		/// Only an accepted swap resets the counter, so once it reaches
		/// settings.illegalMovesBeforeShowingHint every further rejection shows the hint again.
		/// With a threshold of 3, the third, fourth and later consecutive bad swaps each show it;
		/// comboMinLength fills the localized text's argument.
		/// </summary>
		private void IncreaseIllegalMoves()
		{
			round.illegalMoves += 1;
			if (round.illegalMoves >= settings.illegalMovesBeforeShowingHint)
			{
				string text = localizationService.GetText("hint_match_correct_amount", new object[] { settings.comboMinLength });
				showHintMessage.Dispatch(text, HintMessageType.Hint);
			}

		}

		/// <summary>
		/// Outside Free mode the move is counted in round and stats and handed to passive skills.
		/// Every mode then idles the boss, clears the hint, refreshes the UI, starts dropping,
		/// requests new possible moves, fires both companion signals and runs ReloadAfterSwap, in
		/// that order.
		/// </summary>
		private void InitMove()
		{
			if (round.gameMode != GameMode.Free)
			{
				round.moves += 1;
				roundStats.moves += 1;
                passiveSkillDataPerRound_Game.FreezeMove(round, roundStats);
                // A maxMoves of 0 or less yields -1, which skips the warning. With maxMoves 20 and
                // moves already raised to 17 the result is 3, which warns; 20 of 20 gives 0, which
                // does not.
                int remainingMoves = round.maxMoves <= 0 ? -1 : round.maxMoves - round.moves;
                if (remainingMoves <= 5 && remainingMoves > 0)
                {
                    setCompanionCharacterAnimation.Dispatch("aseru", true);
                    playMovesAnimation.Dispatch(remainingMoves);
                }
			}
			ResetBossAnimation();
			resetHint.Dispatch();
			updateGameUI.Dispatch();
			List<Entity> fallingEntities = new List<Entity>();
			handleDropping.Dispatch(fallingEntities);
			// CheckCreatePossibleMoves reads this flag and allows new possible moves only while it
			// is true.
			round.createPossibleMove = true;
			postSwapCompanion.Dispatch();
			boostPostSwapCompanion.Dispatch();
			reloadOnTurnEndSystem.Execute();

		}

		private void ResetBossAnimation()
		{
			if (boss.currentBoss != null)
			{
				var itemEvents = boss.currentBoss.EnsureComponent<ItemEvents>(CId.ItemEvents);
				itemEvents.events.Add(new ItemEvents.Event { id = ItemEventId.Idle});
			}
		}

		/// <summary>
		/// Adds Activated to an AlwaysSwappable item, recording the partner cell and that cell's
		/// color, or ColorId.None when the partner has no ItemColor.
		/// </summary>
		private bool HandleIsAlwaysSwappable(int index, int fromIndex)
		{
			var item = board.GetItemAt(LayerId.Items, index);
			var isAlwaysSwappable = item.HasComponent(CId.AlwaysSwappable);
			if (isAlwaysSwappable)
			{
				var activated = item.AddComponent<Activated>(CId.Activated);
				activated.fromIndex = fromIndex;
				activated.color = GetColor(fromIndex);
			}

			return isAlwaysSwappable;
		}

		private ColorId GetColor(int index)
		{
			var item = board.GetItemAt(LayerId.Items, index);
			ColorId c = ColorId.None;
			if (item.HasComponent(CId.ItemColor))
			{
				c = item.GetComponent<ItemColor>(CId.ItemColor).id;
			}

			return c;
		}

		private IList<Combo> FindCombos(int originIndex, int targetIndex)
		{
			List<Combo> combos = new List<Combo>();
			List<int> pair = new List<int>();
			pair.Add(originIndex);
			pair.Add(targetIndex);
			findCombos.Dispatch(combos, pair, false);
			return combos;
		}

	}
}
