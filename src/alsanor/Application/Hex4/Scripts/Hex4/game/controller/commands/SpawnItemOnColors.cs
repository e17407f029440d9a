/*
 * Declares a four-argument spawn signal, whose ReturnValue<ColorId> a listener can fill, and a
 * payload-free signal.
 */
using System.Collections.Generic;
using Alsanor.Hex4;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class SpawnItemOnColorsSignal : Signal<ReturnValue<ColorId>, string, List<int>,int>
    {
    }

    public class HandleMagnetoAnimationDoneSignal : Signal
    {
    }
}
