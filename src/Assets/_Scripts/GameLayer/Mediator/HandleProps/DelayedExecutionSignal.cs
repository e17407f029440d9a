/*
 * Dispatches a float and an Action; BindAppCommands routes it to DelayedExecution.
 */
using System;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class DelayedExecutionSignal : Signal<float, Action> {}
}
