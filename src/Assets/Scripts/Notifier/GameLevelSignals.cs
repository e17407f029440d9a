/*
 * Declares level-state signal types. Three of them share the payload of objective progress list,
 * float and score, so one handler signature fits all three.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Hex4;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class MovesUpdatedSignal : Signal<int>
    {
    }

    public class ScoreAndObjectivesUpdatedSignal : Signal<IList<ObjectiveProgress>, float, IScore>
    {
    }

    public class InitScoreAndObjectivesSignal : Signal<IList<ObjectiveProgress>, float, IScore>
    {
    }

    public class InitUIAniScoreAndObjectivesSignal : Signal<IList<ObjectiveProgress>, float, IScore>
    {
    }

    /// <summary>
    /// Passes two separate lists, one of ints and one of strings.
    /// </summary>
    public class InitBoardFlyItemsSignal : Signal<List<int>,List<string>>
    {

    }
    public class InitCompanionFlyHead : Signal<int>
    {

    }

    /// <summary>
    /// Passes a single int to listeners.
    /// </summary>
    public class AddMovesSignal : Signal<int>
    {
    }

    public class ClearFinishedClimbersSignal : Signal<bool>
    {
    }
}
