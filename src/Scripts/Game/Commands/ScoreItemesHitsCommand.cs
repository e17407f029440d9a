/*
 * Signal that carries an entity whose hits are to be scored; HandleClimbing dispatches it for each
 * hitpoint item it destroys.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class ScoreItemHitsSignal : Signal<Entity>
    {
    }
}
