/*
 * Signal carrying a BoostType, dispatched with the active boost's type when a boost starts.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class BoostMarkCompanionTargetsSignal : Signal<BoostType> {

    }
}
