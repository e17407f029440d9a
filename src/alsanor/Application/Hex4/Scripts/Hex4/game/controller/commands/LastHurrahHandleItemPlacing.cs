/*
 * Declares the payload-free signal for last hurrah item placing.
 */
using Alsanor.Hex4;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class LastHurrahHandleItemPlacingSignal : Signal
    {
    }
}
