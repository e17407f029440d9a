/*
 * A Strange signal that hands one bool to each listener when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class SocialIDLoginStatusChangedSignal : Signal<bool> {}
}
