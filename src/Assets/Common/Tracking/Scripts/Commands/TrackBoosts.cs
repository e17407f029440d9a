/*
 * Declares the signal whose payload is a TrackBoosts.TrackBoostData.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class TrackBoostSignal : strange.extensions.signal.impl.Signal<TrackBoosts.TrackBoostData> { }
   
}
