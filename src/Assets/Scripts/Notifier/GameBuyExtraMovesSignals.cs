using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class BuyExtraMovesOKSignal :  Signal
	{
	}

	public class BuyClimberContinueOKSignal :  Signal
	{
	}

}
