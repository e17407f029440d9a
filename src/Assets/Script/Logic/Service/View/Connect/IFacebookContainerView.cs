/*
 * Holds subView; FacebookStatusChanged passes each new FacebookState and returns a bool.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IFacebookContainerView : IMediatableView
	{
		IMediatableView subView { get; }
		bool FacebookStatusChanged(FacebookState state);
	}
}
