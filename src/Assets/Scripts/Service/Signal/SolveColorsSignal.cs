/*
 * Signal passing a ColorId return-value holder and a list of ints.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class SolveColorsSignal : Signal<ReturnValue<ColorId>, List<int>>
    {
    }
}
