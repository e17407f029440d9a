/*
 * Runs one boss attack turn. Unless the boss is stunned, it picks an attack and throws each ammo
 * item from the boss's cell onto random eligible target cells, replacing what was there. It then
 * enters the BossAction phase, or dispatches PrepareNextMove if nothing was thrown. Targets are
 * drawn without repetition, so an attack asking for more items than there are targets stops early.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ActivateBossAction : Command
    {
        /// <summary>
        /// Travel time in seconds for each thrown item's move from the boss to its target.
        /// </summary>
        private const float DURATION = 0.8f;

        [Inject]
        public int attackIndex { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ResetItemSignal resetItem { get; set; }

        [Inject]
        public PrepareNextMoveSignal prepareNextMove { get; set; }

        [Inject]
        public IBoss boss { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        public override void Execute()
        {
            // A stunned boss skips its attack, and the game moves straight on to the next move.
            if (boss.isStunned)
            {
                prepareNextMove.Dispatch();
                return;
            }
            BossData currentBoss = boss.currentBossData;
            var itemCount = 0;
            IList<int> potentialTargets = FindPotentialTargets();

            AttackData attack;
            if (attackIndex > -1)
            {
                // The index wraps around the attack list: with 3 attacks, attackIndex 4 selects
                // attacks[1].
                attack = currentBoss.attacks[attackIndex % (currentBoss.attacks.Count)];
            }
            else
            {
                attack = ChooseRandomAttack(currentBoss);
            }

            var delay = 0f;
            for (int i = 0; i < attack.ammo.Count; i++)
            {
                AmmoData ammo = attack.ammo[i];

                for (int j = 0; j < ammo.amount; j++)
                {
                    // This only leaves the inner loop; later ammo entries reach this check again
                    // and add nothing.
                    if (potentialTargets.Count == 0) break;

                    var randomTargetIndex = Random.Range(0, potentialTargets.Count);
                    var targetIndex = potentialTargets[randomTargetIndex];
                    potentialTargets.RemoveAt(randomTargetIndex);

                    itemCount++;
                    var bossIndex = board.FindFirstItemIndexWithComponent(LayerId.Items, CId.Boss);
                    var layerId = ammo.layer;

                    // This local shadows the injected boss model and holds the boss's board
                    // entity; it gets one Triggered event per thrown item.
                    var boss = board.GetItemAt(LayerId.Items, bossIndex);
                    var itemEvents = boss.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    var bossExplodeEvent = new ItemEvents.Event();
                    bossExplodeEvent.id = ItemEventId.Triggered;

                    itemEvents.events.Add(bossExplodeEvent);

                    // The target's color is read before removal so that a question gem can inherit
                    // it.
                    var oldItem = board.GetItemAt(LayerId.Items, targetIndex);
                    var itemColor = oldItem.GetComponent<ItemColor>(CId.ItemColor);
                    ColorId colorId = itemColor.id;
                    // The removed entity comes from the ammo's own layer, which may differ from
                    // the Items layer the color was read from.
                    var disappear = board.GetItemAt(layerId, targetIndex);
                    resetItem.Dispatch(disappear);
                    board.RemoveItem(layerId, targetIndex);


                    var item = InitItems(ammo.type, bossIndex, targetIndex, ammo.hitpoints, colorId);
                    moveItemTo.Dispatch(item, targetIndex, DURATION, false);
                    
                    // Moving is read straight after the dispatch, so this expects the move signal
                    // to have added it. Its delay matches the Throw event's delay, so both start
                    // together.
                    var moving = item.GetComponent<Moving>(CId.Moving);
                    moving.delay = delay;
                    moving.equation = Alsanor.Utils.Equations.SineEaseOut;
                    var bossThrowEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    var bossThrowEvent = new ItemEvents.Event();
                    bossThrowEvent.id = ItemEventId.Throw;
                    bossThrowEvent.delay = delay;
                    bossThrowEvents.events.Add(bossThrowEvent);
                    // Each further item waits one more spawn-delay step: with a step of 0.1, items
                    // leave at 0, 0.1 and 0.2 seconds.
                    delay += settings.bossItemSpawnDelay;
                }
            }

            if (itemCount > 0)
            {
                phases.Enter(PhaseType.BossAction);
            }
            else
            {
                prepareNextMove.Dispatch();
            }
        }

        /// <summary>
        /// Weighted pick: cumulative sums become upper bounds, and the first bound above a random
        /// draw wins. With probabilities 10, 30 and 60 the bounds are 10, 40 and 100, so a draw of
        /// 25 in [0, 100) picks the second attack. It returns null if no bound exceeds the draw, as
        /// when every probability is zero.
        /// </summary>
        private static AttackData ChooseRandomAttack(BossData currentBoss)
        {
            int[] ranges = new int[currentBoss.attacks.Count];
            var probabilitySum = 0;
            int i;
            for (i = 0; i < currentBoss.attacks.Count; i++)
            {
                probabilitySum += currentBoss.attacks[i].probability;
                ranges[i] = probabilitySum;
            }

            var rnd = UnityEngine.Random.Range(0, probabilitySum);

            for (i = 0; i < currentBoss.attacks.Count; i++)
            {
                if (rnd < ranges[i])
                {
                    return currentBoss.attacks[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Maps an ammo type code to the factory call that builds the item at the source cell; any
        /// unlisted code returns the entity without initialization.
        /// </summary>
        private Entitas.Entity InitItems(string type, int sourceIndex, int targetIndex, int hitpoints, ColorId colorId)
        {
            var item = entityCache.CreateEntity();
            switch (type)
            {
                case "=":
                    itemFactory.InitLayeredItem(item, sourceIndex, false, hitpoints);
                    break;
                case "d":
                    itemFactory.InitDirtGem(item, sourceIndex, false, hitpoints);
                    break;
                case "V":
                    itemFactory.InitViralItem(item, sourceIndex);
                    break;
                case "W":
                    itemFactory.InitViralFactoryItem(item, sourceIndex);
                    break;
                case "#":
                    itemFactory.InitCagedCover(item, sourceIndex, false, hitpoints);
                    break;
                case "J":
                    itemFactory.InitTapeCover(item, sourceIndex, false, hitpoints);
                    break;
                case "C":
                    // This type also clears the target cell's Items-layer entity and puts a new
                    // window gem there at once.
                    itemFactory.InitCreatorFields(item, sourceIndex, false, hitpoints);

                    var disappear = board.GetItemAt(LayerId.Items,targetIndex);
                    resetItem.Dispatch(disappear);
                    board.RemoveItem(LayerId.Items, targetIndex);

                    var windowItem = entityCache.CreateEntity();
                    itemFactory.InitWindowGem(windowItem, targetIndex);
                    board.SetItemAt(LayerId.Items, windowItem, targetIndex);
                    break;
                case "i":
                    itemFactory.InitIcanItem(item, sourceIndex, false, hitpoints);
                    break;
                case "Q":
                    itemFactory.InitQuestionGem(item, sourceIndex, colorId);
                    break;
            }

            return item;
        }

        /// <summary>
        /// Starts from Items-layer cells marked TargetableByBoss and drops any whose stack holds a
        /// SwapBlocking or PreventBossTargeting entity. Walking backwards keeps RemoveAt from
        /// skipping the next entry.
        /// </summary>
        private IList<int> FindPotentialTargets()
        {
            var potentialTargets = board.FindItemIndicesWithComponent(LayerId.Items, CId.TargetableByBoss);
            for (int i = potentialTargets.Count - 1; i >= 0; i--)
            {
                IList<Entitas.Entity> items = board.GetItemsAt(potentialTargets[i]);
                for (var j = 0; j < items.Count; j++)
                {
                    if (items[j].HasComponent(CId.SwapBlocking) || items[j].HasComponent(CId.PreventBossTargeting))
                    {
                        potentialTargets.RemoveAt(i);
                        break;
                    }
                }
            }
            return potentialTargets;
        }
    }
}
