/*
 * When a tutorial step shows, dims the background to mid grey and shows or hides the helping hand.
 * When the tutorial hides, restores a white background and hides the hand.
 */
using Alsanor.Strange.Mediators;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public class TutorialMediator : Mediator<ITutorialView>
	{
		#region injects
		
		[Inject]
		public IGamePhases phases { get; set;}
		
		[Inject]
		public ShowTutorialStepSignal showTutorialStep { get; set; }
		
		[Inject]
		public HideTutorialSignal hideTutorial { get; set; }
		
		[Inject]
		public UpdateGameUISignal updateGameUI { get; set; }
		
		[Inject]
		public SetBackgroundColorSignal setBackgroundColor { get; set; }
		
		#endregion

		IMediatableView _companionView;
		IMediatableView _tutorialView;

		public override void OnRegister()
		{
			showTutorialStep.AddListener(ShowTutorialStep);
			hideTutorial.AddListener (HideTutorial);
			updateGameUI.AddListener(UpdateUI);
			base.OnRegister();
		}
		
		public override void OnRemove()
		{
            showTutorialStep.RemoveListener(ShowTutorialStep);
			hideTutorial.RemoveListener (HideTutorial);
			updateGameUI.RemoveListener(UpdateUI);
			base.OnRemove();
		}

		void ShowTutorialStep(TutorialViewData data)
		{
			setBackgroundColor.Dispatch(new Vector4<float> { r = 0.5f, g = 0.5f, b = 0.5f, a = 1f });
			// A step with no helping-hand entries hides any hand left over from a previous step.
			if(data.helpingHand.Count>0)
			{
				view.AnimateHelpingHand(data.helpingHand);
			}
			else
			{
				view.HideHelpingHand();
			}
		}

		void HideTutorial()
		{
			setBackgroundColor.Dispatch(new Vector4<float> { r = 1f, g = 1f, b = 1f, a = 1f });
			view.HideHelpingHand();
		}


		void UpdateUI()
		{
			// On UI updates the hand stays only during the input and companion-activation phases;
			// any other phase hides it.
			switch(phases.currentType)
			{
			case PhaseType.ReceivingInput:
			case PhaseType.ActivatingCompanion:
				break;
			default:
				view.HideHelpingHand();
				break;
			}
		}
	}
}
