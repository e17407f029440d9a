/*
 * Declares game UI signals. Most carry no payload. UITransitionSignal and QuitGameSignal pass a
 * string, ForceWorldMapDragSignal passes a bool and a string, and UpdateWorldMapStartLevel passes
 * an int.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class GameLoadedSignal : Signal
    {
    }

	public class StartLastHurrahSignal : Signal
	{
	}

	public class TurnEndSignal : Signal
	{
	}

	public class HideHitMessageSignal : Signal
	{
	}
	
	public class UITransitionSignal : Signal<string>
	{
	}

	public class WorldMapDragSignal : Signal
    {
    }

    public class ForceWorldMapDragSignal : Signal<bool, string>
    {

    }

	public class UpdateWorldMapStartLevel : Signal<int>
	{

	}

    public class QuitGameSignal : Signal<string>
    {
    }
}
