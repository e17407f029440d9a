/*
 * Takes an output move list, board indices and a flag; callers pass false.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{ 
    public class FindPossibleMovesSignal : Signal<IList<PossibleMove>, IList<int>, bool> 
    {
    }
}
