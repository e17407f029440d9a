/*
 * Keeps a Facebook login/logout button in step with the Facebook service state and switches that
 * state when the button is clicked. The label, enabled state and visibility are re-evaluated on
 * registration and on every login or logout event.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class ConnectButtonMediator : Mediator<IConnectButtonView> {
		
		public ConnectButtonMediator () {
		}

		[Inject] public IFacebookService facebook { set; get; }	
		[Inject] public ILocalizationService localizationService { set; get; } 
		[Inject] public TrackFunnelSignal trackFunnel { set; get; }			
		
		public override void OnRegister () {
			view.onClick += OnClick;
			facebook.onLogin += UpdateLoginLabel;
			facebook.onLogout += UpdateLoginLabel;
			UpdateLoginLabel();
			base.OnRegister();
		}
		
		public override void OnRemove () {
			view.onClick -= OnClick;
			facebook.onLogin -= UpdateLoginLabel;
			facebook.onLogout -= UpdateLoginLabel;
			base.OnRemove();
		}
		
		void UpdateLoginLabel () {
			FacebookState fbState = facebook.state;
			string text = fbState == FacebookState.LoggedIn ? "button_logout" : "button_login";

			view.loginButtonText = localizationService.GetText(text);
			// The button is disabled while a login is in progress; views that cannot log out hide
			// it once the user is logged in, so such a button only ever offers logging in.
			view.isActive = fbState != FacebookState.LoggingIn;
			
			if (!view.canLogout) {
				view.isVisible = fbState != FacebookState.LoggedIn;
			}
			view.Refresh();
		}
		
		/// <summary>
		/// A click logs out when the user is logged in and otherwise starts a login.
		/// </summary>
		void OnClick () {
			if (facebook.state == FacebookState.LoggedIn) {
				facebook.Logout();
			} else {
				facebook.Login();
			}
		}
	}
}
