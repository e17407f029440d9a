/*
 * After each swap, counts down the delay on every Items-layer item carrying DelayMovesShooting.
 * When the delay reaches zero, the item is released: it gets back the interaction components that
 * ReplaceSkillLineCompanion_S strips, plus Triggered.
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
    class PostSwapLineCompanion : PostSwapCompanion
    {
        public override void Execute()
        {
            base.Execute();

            var allDissolvablWheels = board.FindItemsWithComponent(LayerId.Items, CId.DelayMovesShooting);
            foreach (var wheel in allDissolvablWheels)
            {
                if (wheel != null)
                {
                    var delayMoves = wheel.GetComponent<DelayMovesShooting>(CId.DelayMovesShooting);
                    // Example: deltaMoves starts at 3, so the third swap takes it to 0. An item
                    // already at 0 is released on the next swap without a decrement.
                    if(delayMoves.deltaMoves > 0)
                    {
                        delayMoves.deltaMoves--;
                    }

                    if(delayMoves.deltaMoves == 0)
                    {
                        // Removing DelayMovesShooting first keeps the item from being counted down
                        // again on later swaps.
                        wheel.RemoveComponent(CId.DelayMovesShooting);

                        wheel.AddComponent(CId.Triggered);
                        wheel.AddComponent(CId.Swappable);
                        wheel.AddComponent(CId.AlwaysSwappable);
                        wheel.AddComponent(CId.Eatable);
                        wheel.AddComponent(CId.Activatable);
                        wheel.AddComponent(CId.AutoMerging);
                        wheel.AddComponent(CId.BulletShooting);
                        wheel.AddComponent(CId.Dissolvable);
    
                        wheel.AddComponent(CId.ActivateOnceOnHit);
                        wheel.AddComponent(CId.ToActivateOnceOnHit);
                        wheel.AddComponent(CId.DissolveAfterActivation);
                    }
                }
            }
        }
    }
}
