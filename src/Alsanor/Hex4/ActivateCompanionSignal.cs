/*
 * A strange signal whose Dispatch carries one int to its listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class ActivateCompanionSignal : Signal<int> {}
}
