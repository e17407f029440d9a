/*
 * Shows or hides the arrow view whenever the game UI updates, a tutorial step is shown or the
 * tutorial is hidden. A tutorial step that asks for an arrow wins and places it at that step's
 * position.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class ArrowMediator : Mediator<IArrowView>
	{
		#region injects
		[Inject]
		public UpdateGameUISignal updateGameUI { get; set; }

		[Inject]
		public ShowTutorialStepSignal showTutorialStep { get; set; }

		[Inject]
		public HideTutorialSignal hideTutorial { get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IGamePhases gamePhases { get; set; }

		[Inject]
		public ITutorial tutorial { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public ISettings settings { get; set; }
		#endregion

		public override void OnRegister()
		{
			updateGameUI.AddListener(UpdateArrow);
			showTutorialStep.AddListener(UpdateTutorialArrow);
			hideTutorial.AddListener(UpdateArrow);
			base.OnRegister();
		}

		public override void OnRemove()
		{
			updateGameUI.RemoveListener(UpdateArrow);
			showTutorialStep.RemoveListener(UpdateTutorialArrow);
			hideTutorial.RemoveListener(UpdateArrow);
			base.OnRemove();
		}

		/// <summary>
		/// Ignores the passed step data and rereads the current step from the tutorial model.
		/// </summary>
		void UpdateTutorialArrow(TutorialViewData data)
		{
			UpdateArrow();
		}

		void UpdateArrow()
		{
			TutorialStep step = tutorial.GetCurrentStep();
			bool tutorialWantsArrow = step != null && step.showArrow;
			bool companionIsReadyAndEnoughMovesAreElapsed = companion.state == CompanionState.Ready
				&& gamePhases.currentType == PhaseType.ReceivingInput
				&& roundStats.movesCompanionCharged >= settings.companionReminderArrowMovesAmount;

			// When no step wants the arrow, but the companion is ready, input is being received
			// and at least the configured number of moves have charged it, the view is left
			// untouched, so an arrow shown earlier stays; in every other case it is hidden.
			if (tutorialWantsArrow)
			{
				view.Set(true, step.arrowPosition);
			}
			else if (!companionIsReadyAndEnoughMovesAreElapsed)
			{
				view.Set(false, ArrowPostion.None);
			}
		}
	}
}
