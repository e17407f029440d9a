/*
 * Declares two payload-free StrangeIoC signals; listeners receive no arguments.
 */
using UnityEngine;
using strange.extensions.signal.impl;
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
