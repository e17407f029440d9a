/*
 * Keeps the game container in step with UI transitions. When the target screen stack no longer
 * includes this container's screen, the container is hidden, the game is removed and the view
 * itself is removed. Otherwise the container is shown.
 */
using System;
using Alsanor.Strange.Mediators;
namespace Alsanor.Hex4
{
	public class GameContainerMediator : Mediator<IGameContainerView>
	{
		private string _screenId;
		
		[Inject]
		public RemoveGameSignal removeGame
		{
			get;
			set;
		}

		[Inject]
		public UITransitionSignal uiTransitionSignal
		{
			get;
			set;
		}
		
		[Inject]
		public IUIFlow uiFlow
		{
			get;
			set;
		}
		
		public override void OnRegister()
		{
			// Resolved before the listener is added so the handler always has a screen id to
			// match.
			_screenId = uiFlow.GetScreenId(view.viewId);
			uiTransitionSignal.AddListener(HandleUITransitionSignal); 
			base.OnRegister();
		}
		
		public override void OnRemove() 
		{
			uiTransitionSignal.RemoveListener(HandleUITransitionSignal);
			base.OnRemove();
		}
		
		void HandleUITransitionSignal(string targetScreenStack)
		{
			// This is a substring check, so a screen id of "Game" also matches a stack string
			// containing "GameOver".
			if (!targetScreenStack.Contains(_screenId))
			{
				(view as MediatableView).gameObject.SetActive(false);
				// The container is hidden before the game is removed and the view destroyed.
				removeGame.Dispatch();
				view.Remove();
			}
			else
			{
				(view as MediatableView).gameObject.SetActive(true);
			}
		}
	}
}
