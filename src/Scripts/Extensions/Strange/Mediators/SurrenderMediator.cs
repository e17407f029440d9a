/*
 * Runs the surrender dialog. When shown, it fills the title with the 1-based level number, along
 * with bubble, body and retry button texts. Retry restarts the level for this screen, and quit
 * reports a screen-scoped quit event, each after a button sound.
 */
namespace Alsanor.Hex4
{
	public class SurrenderMediator : ManagedMediator<ISurrenderView>
	{
		[Inject]
		public RestartLevelSignal restartLevel
		{
			get;
			set;
		}
		
		[Inject]
		public ILevelList levelList
		{
			set;
			get;
		}

		protected override void WireUp()
		{
			this.view.onRetry += RestartLevel;
			this.view.onQuit += Quit;
		}

		protected override void OnShow ()
		{
			// The index is 0-based, so level index 4 is shown as level 5.
			this.view.titleText = localizationService.GetText("ui_surrender_title", levelList.currentLevelIndex + 1);
			this.view.bubbleText = localizationService.GetText("ui_surrender_bubble");
			this.view.mainText = localizationService.GetText("ui_surrender_text");
			this.view.buttonText = localizationService.GetText("button_retry");
			// The texts are set and the view refreshed before base.OnShow runs.
			this.view.Refresh ();
			base.OnShow ();
		}

		protected override void TearDown()
		{
			this.view.onRetry -= RestartLevel;
			this.view.onQuit -= Quit;
		}
		
		private void Quit()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!Quit");
		}

		private void RestartLevel()
		{
			audioService.Play(AudioId.NeutralButton, true);
			// The screen id is passed so the restart can be tied to this dialog's screen.
			restartLevel.Dispatch(_screenId);
		}
	}
}
