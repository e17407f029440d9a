/*
 * Parameterless Strange signal type, received by injection in RefreshFromConfig.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class CheckLevelsForSanitySignal : Signal
	{
    }
}
