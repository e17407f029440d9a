/*
 * Fills the help view with localized title, caption and decline texts when wired, choosing the
 * energy caption and image when settings.useEnergySystem is on. A Facebook login closes the view
 * through the same path as the close button, but only while the view is visible. TearDown removes
 * both subscriptions.
 */
using Alsanor.Hex4;
using Alsanor.Foundation;


namespace Alsanor.Hex4
{
	public class HelpMediator : ManagedMediator<IHelpView>
	{
		[Inject]
		public ISettings settings{ get; set; }
		
		[Inject]
		public IFacebookService facebookService { get; set; }
		
		protected override void WireUp ()
		{
			view.onClose += OnClose;
			view.titleText = localizationService.GetText ("ui_help_title");
			view.captionText = localizationService.GetText (settings.useEnergySystem?"ui_help_caption_energy":"ui_help_caption");
			view.declineText = localizationService.GetText ("button_decline");
			view.ShowEnergyImage(settings.useEnergySystem);
		
			facebookService.onLogin += OnFacebookLogin;
		}

		public override void RefreshView ()
		{
			view.Refresh ();
		}

		protected override void TearDown ()
		{
			facebookService.onLogin -= OnFacebookLogin;
			view.onClose -= OnClose;
		}


		void OnClose()
		{
			audioService.Play(AudioId.NeutralButton,true);
			managedViewEvent.Dispatch ("!Close");
		}
		
		void OnFacebookLogin()
		{
			if (_viewState == UIFlow.ViewState.Visible)
			{
				OnClose();
			}
		}
		
	}
}
