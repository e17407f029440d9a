/*
 * Parameterless signal that FindAndDissolveCombos dispatches to enter item handling.
 */
using Entitas;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class EnterHandleItemsSignal : Signal
	{

	}
}
