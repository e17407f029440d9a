using Alsanor.Hex4;
using Alsanor.Framework;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class LastHurrahHandleItemPlacingSignal : Signal
    {
    }
}
