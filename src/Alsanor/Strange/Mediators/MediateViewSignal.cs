using strange.extensions.signal.impl;

namespace Alsanor.Strange.Mediators
{
	/// <summary>Asks for a view to be mediated (bound to the MediateView command).</summary>
	public class MediateViewSignal : Signal<IMediatableView> {}
}
