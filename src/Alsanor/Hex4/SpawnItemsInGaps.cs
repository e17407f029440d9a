/*
 * Two parameterless signals that FindAndDissolveCombos dispatches once a user drag leaves nothing
 * else to handle.
 */
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.UI;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class EnterSwitcherSystemSignal : Signal
	{
	}

	public class UpdatePipeMoveSignal : Signal	
	{
	}
}
