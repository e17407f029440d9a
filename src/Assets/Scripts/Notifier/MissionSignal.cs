/*
 * Declares mission-related signals; only RankBannerSetSignal carries a payload, a string.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class MissionStageCleanSignal : Signal
    {
    }
    public class PuzzleMissionDoneSignal : Signal
    {
    }
    public class RankBannerSetSignal : Signal<string>
    {
    }
}
