/*
 * After the base move-end handling, checks whether the companion has no remaining moves while some
 * item still carries DelayMovesShooting, and returns early in that case.
 */
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;

using Alsanor.Utils;


using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{   
    class MoveEndLineCompanion : MoveEndCompanion
    {
        [Inject]
        public IRound round {get;set;}

        public override void Execute()
        {
            base.Execute();

            // remainingMoves is the count that ReplaceSkillLineCompanion_S sets to 3.
            if (companion.remainingMoves == 0)
            {
                var wheel = board.FindFirstItemWithComponent(LayerId.Items, CId.DelayMovesShooting);
                if (wheel != null)
                {
                    return;
                }
            }
        }
    }
}
