/*
 * Signal with no arguments, injected by BoostActivateCompanionCharge.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class EnterReceivingInputSignal : Signal
    {
    }
}
