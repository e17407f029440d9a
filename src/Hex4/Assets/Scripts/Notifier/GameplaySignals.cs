/*
 * Declares gameplay signal types for StrangeIoC. Many carry no payload. Others pass ints, bools,
 * strings, boost and skill data, or UI animation IDs to their listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Hex4;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public class ComboSignal : Signal<int>
    {
    }

	public class CurrentLevelIndexChangedSignal : Signal
    {
	}

	public class ActivateEditorInputSignal : Signal<bool>
    {
	}

	public class GoBackToEditorSignal : Signal
	{
	}

    /// <summary>
    /// The single payload is a ReturnValue&lt;int&gt; object passed to listeners.
    /// </summary>
    public class CalculateObjectiveHitpointsSignal : Signal<ReturnValue<int>>
    {

    }

    public class ShowHintMessageSignal : Signal<string, HintMessageType>
    {

    }

    public class PlayOutMovesSignal : Signal<int>
    {
    }

    /// <summary>
    /// Passes a bool together with a boost type and a skill.
    /// </summary>
    public class ShowBoostBubbleSignal : Signal<bool, BoostType, ISkill>
    {
    }

	public class ShowBoostButtonDiscountSignal : Signal<bool, int>
	{

	}

    /// <summary>
    /// Vector4 here is the generic type from Alsanor.Utils.Math, not a Unity vector.
    /// </summary>
    public class SetBackgroundColorSignal : Signal<Vector4<float>>
	{

	}

	public class EditorModeChangedSignal : Signal<bool>
	{
	}

    public class UnlockEntrySignal : Signal
    {
    }

    public class RefreshMissionSignal : Signal
    {
    }

    public class PlayUIAnimationSignal : Signal<UIAnimationID>
    {
    }

    public class DelayScreenFlow : Signal<string>
    {

    }

    public class CompanionSkilltInputSignal : Signal<int>
    {

    }

    public class StartAppSignal : Signal
    {

    }

    /// <summary>
    /// Passes a string and a bool to listeners.
    /// </summary>
    public class SetCompanionCharacterAnimationSignal : Signal<string, bool>
    {

    }

    public class EscSignal : Signal
    {

    }

    public class JumpToLevelSignal : Signal<int>
    {

    }

    /// <summary>
    /// Passes a Unity Vector3, an int, a round and an UpdateGameUISignal instance together.
    /// </summary>
    public class AddMovesFlyUISignal : Signal<Vector3, int, IRound, UpdateGameUISignal>
    {
    }
}
