/*
 * Re-mediates the container's sub-view whenever the Facebook state changes, and once at
 * registration, but only when the view's FacebookStatusChanged returns true for the new state.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class FacebookContainerMediator : Mediator<IFacebookContainerView> {
		
		public FacebookContainerMediator () {
		}

		[Inject] public IFacebookService facebook { set; get; }	
		
		public override void OnRegister () {
			facebook.onLogin += OnFacebookStateChanged;
			facebook.onLogout += OnFacebookStateChanged;
			OnFacebookStateChanged();
			base.OnRegister();
		}
		
		public override void OnRemove () {
			facebook.onLogin -= OnFacebookStateChanged;
			facebook.onLogout -= OnFacebookStateChanged;
			base.OnRemove();
		}
		
		void OnFacebookStateChanged () {
			if (view.FacebookStatusChanged(facebook.state)) {
				Mediate(view.subView);
			}
		}
	}
}
