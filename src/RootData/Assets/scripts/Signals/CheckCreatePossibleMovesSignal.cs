/*
 * Passes a bool result slot plus found moves; callers read the slot afterwards.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{ 
    public class CheckCreatePossibleMovesSignal : Signal<ReturnValue<bool>, List<PossibleMove>> 
    {
    }
}
