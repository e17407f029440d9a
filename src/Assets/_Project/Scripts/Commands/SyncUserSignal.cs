/*
 * Strange signal passing a float and an Action to its listeners.
 */
using System;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class SyncUserSignal : Signal<float, Action> {}
}
