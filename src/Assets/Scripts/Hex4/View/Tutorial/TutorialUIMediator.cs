/*
 * Shows tutorial text with the teacher character. Step signals refresh the view. When the view
 * asks to refresh its last step, the mediator sets the character expression, moves the companion
 * to the bottom and moves the teacher to the step's position. Once the teacher arrives, the step's
 * text key is localized and shown there. Hiding the tutorial or ending the game hides the view.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class TutorialUIMediator : OrientatedMediator<ITutorialUIView>
	{
		/// <summary>
		/// Bound to OnCharacterReachedPosition in OnRegister and handed to the view as the arrival
		/// callback for the teacher move.
		/// </summary>
		Action characterReachedPosition;
		
		#region injects
		
		[Inject]
		public ShowTutorialStepSignal showTutorialStep { get; set; }
		
		[Inject]
		public HideTutorialSignal hideTutorial { get; set; }
		
		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public GameEndedSignal gameEnded { get; set; }

		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }

		[Inject]
		public SetCompanionCharacterStateSignal setCharacterStateSignal { get; set; }
		
		[Inject]
		public ILevel level { get; set; }
		#endregion
		
		public override void OnRegister()
		{
			showTutorialStep.AddListener(Show);
			hideTutorial.AddListener(HideTutorial);
			gameEnded.AddListener(OnGameEnded);
			characterReachedPosition += OnCharacterReachedPosition;
			base.OnRegister();
		}
		
		public override void OnRemove()
		{
			showTutorialStep.RemoveListener(Show);
			hideTutorial.RemoveListener(HideTutorial);
			gameEnded.RemoveListener(OnGameEnded);
			characterReachedPosition -= OnCharacterReachedPosition;
			base.OnRemove();
		}
		
		protected override void WireUp()
		{
			view.refreshLastStep += RefreshLastStep;
			base.WireUp();
		}
		
		protected override void TearDown()
		{
			view.refreshLastStep -= RefreshLastStep;
			base.TearDown();
		}
		
		void OnGameEnded()
		{
			view.Hide();
		}
		
		void Show(TutorialViewData data)
		{
			view.RefreshTutorial(data);
		}
		
		void RefreshLastStep()
		{
			setCharacterStateSignal.Dispatch(view.currentViewData.characterState, false);
			showCompanionAtPositionSignal.Dispatch(CharacterPosition.bottom, 0, null);
			view.ShowTeacherAtPosition(view.currentViewData.position, characterReachedPosition);
		}
		
		void OnCharacterReachedPosition()
		{
			// A step without view data or text shows nothing after the move.
			if (view.currentViewData != null && view.currentViewData.text != null)
			{
				string newText = localizationService.GetText(view.currentViewData.text);
				view.Show(newText, view.currentViewData.position);
			}
		}
		
		void HideTutorial()
		{
			view.Hide();
			// The companion is sent off screen only in levels with no companion type.
			if (level.companionType == CompanionTypeId.None)
			{
				showCompanionAtPositionSignal.Dispatch(CharacterPosition.off, 0, null);
			}
		}
	}
}
