/*
 * Declares the signals for boost activation and boost input; each class only names a signal. Those
 * deriving from Signal<int> carry one integer to their listeners, and the rest carry no payload.
 */
using Alsanor.Hex4;
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class ActivateTileClearBoostSignal : Signal
    {
    }

    public class HandleTileClearBoostSignal : Signal<int>
    {
    }

    public class AcceptTileClearBoostSignal : Signal
    {
    }

    public class HandleHailstormBoostSignal : Signal<int>
    {
    }

    public class AcceptHailstormBoostSignal : Signal
    {
    }

    public class ActivateItemSwapBoostSignal : Signal
    {
    }

    public class HandleItemSwapBoostSignal : Signal<int>
    {
    }

    public class AcceptItemSwapBoostSignal : Signal
    {
    }

    public class HandleGemSortBoostSignal : Signal<int>
    {
    }

    public class ActivateBoostWithoutInputSignal : Signal
    {
    }

    public class ActivateBoostCompanionTypeSignal : Signal
    {
    }

    public class HandleCompanionTypeBoostSignal : Signal<int>
    {
    }

    public class AcceptCompanionTypeBoostSignal : Signal
    {
    }
}
