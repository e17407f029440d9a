using Alsanor.Core.Events;
using Alsanor.Framework;
using Alsanor.Hex4.Audio;
using Alsanor.Hex4;
using Alsanor.Wsm;
using Alsanor.Hex4.World;
using Entitas;
using Alsanor.UserInterface;
using Alsanor.UserInterface.Providers;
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
