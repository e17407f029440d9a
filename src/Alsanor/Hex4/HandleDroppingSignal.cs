/*
 * Parameterless signal that FindAndDissolveCombos dispatches when a move has nothing left to
 * process.
 */
using Entitas;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.UI;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class HandleEndOfMoveSignal : Signal
	{

	}
}
