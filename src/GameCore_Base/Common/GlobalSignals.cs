/*
 * Declares Strange signal types with no behavior of their own; each fixes the argument types that
 * Dispatch and its listeners use, from none to three values.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class EmptySignal : Signal
    {
    }

    public class AddViewComponentSignal : Signal<ViewComponent, string>
    {
    }

    public class AddTouchColliderSignal : Signal<float, float, int> { }

    public class ShowTutorialStepSignal : Signal<TutorialViewData>
    {
    }

    public class ShowBoostsBarSignal : Signal<bool>
    {
    }

    public class LockBoardTapAndDrag : Signal<float>
    {
    }
}
