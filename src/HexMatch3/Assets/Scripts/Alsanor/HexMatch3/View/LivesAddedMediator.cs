/*
 * Links the lives-added view to the shared services. On show, it fills the view's texts from
 * localization keys before calling the base OnShow. A continue click plays a button sound and
 * dispatches "<screenId>!Continue" as a managed view event. WireUp and TearDown add and remove the
 * same handler.
 */
using UnityEngine;


namespace Alsanor.Hex4
{
	public class LivesAddedMediator : ManagedMediator<ILivesAddedView>
	{
		protected override void WireUp()
		{	
			view.onContinue += Continue;
		}
		
		protected override void TearDown()
		{
			view.onContinue -= Continue;
		}
		
		protected override void OnShow()
		{
			view.titleText = localizationService.GetText("ui_livesadded_title");
			view.purchaseSuccessfulText = localizationService.GetText("ui_livesadded_purchase_successful_text");
			view.buttonContinueText = localizationService.GetText("button_continue");
			// The base OnShow runs after the texts are assigned, so they are already set if it
			// refreshes the view.
			base.OnShow();
		}
		
		private void Continue()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!Continue");
		}
	}	
}
