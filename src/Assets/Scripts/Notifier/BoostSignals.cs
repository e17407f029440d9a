/*
 * Declares boost and tutorial signals; BoostInputSignal passes a boost, an int and another Signal.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class BoostInputSignal : Signal<IBoost, int, Signal>
    {
    }

    public class ShowCommonTutorialStepSignal : Signal<TutorialViewData> { }

    public class HideCommonTutorialSignal : Signal
    {

    }
}
