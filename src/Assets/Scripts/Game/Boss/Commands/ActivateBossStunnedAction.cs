/*
 * Runs the boss's turn while it is stunned. On a fixed cadence of stunned hits, it throws question
 * boxes from the boss's cell onto random eligible targets, tags each with the boss's stunned
 * spawning set name, and enters the BossAction phase. In every other case it dispatches
 * PrepareNextMove instead: an unstunned boss, a zero amount, a missing or empty spawning set, or
 * an off-cadence hit. Targeting, staggering and boss events follow the same steps as the regular
 * attack.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ActivateBossStunnedAction : Command
    {
        /// <summary>
        /// Travel time in seconds for each question box's move to its target.
        /// </summary>
        private const float DURATION = 0.8f;

        [Inject]
        public int hitNumInStunned { get; set; }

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
        [Inject]
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            if (!boss.isStunned)
            {
                prepareNextMove.Dispatch();
                return;
            }
            BossData currentBoss = boss.currentBossData;
            if (currentBoss.stunned_attack_amount <= 0)
            {
                prepareNextMove.Dispatch();
                return;
            }
            var amount = currentBoss.stunned_attack_amount;
            // Adding one turns the configured gap between throws into a period: a
            // stunned_attack_interval of 2 gives a period of 3.
            var interval = currentBoss.stunned_attack_interval + 1;
            var spawingSetName = currentBoss.stunned_attack_spawingset;
            
            // Throws happen on the first stunned hit and then every interval hits. With interval
            // 3, hits 1, 4 and 7 throw, while hit 0 and hits 2, 3 and 5 do not.
            if (boss.hitNumInStunned == 1 || (boss.hitNumInStunned > 1 && (boss.hitNumInStunned - 1)  % interval == 0))
            {
                var spawingSet = gameConfig.GetSpawiningSet(spawingSetName);
                // Nothing is thrown when the named set is not found or has no items.
                if (spawingSet != null && spawingSet.items.Count > 0)
                {
                    IList<int> potentialTargets = FindPotentialTargets();
                    var delay = 0f;
                    for (int i = 0; i < amount; i++)
                    {
                        // At most amount boxes are thrown, and fewer when eligible targets run
                        // out.
                        if (potentialTargets.Count == 0) break;

                        var randomTargetIndex = UnityEngine.Random.Range(0, potentialTargets.Count);
                        var targetIndex = potentialTargets[randomTargetIndex];
                        potentialTargets.RemoveAt(randomTargetIndex);
                        var bossIndex = board.FindFirstItemIndexWithComponent(LayerId.Items, CId.Boss);
                        var layerId = LayerId.Items;

                        // This local shadows the injected boss model and holds the boss's board
                        // entity.
                        var boss = board.GetItemAt(LayerId.Items, bossIndex);
                        var itemEvents = boss.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        var bossExplodeEvent = new ItemEvents.Event();
                        bossExplodeEvent.id = ItemEventId.Triggered;

                        itemEvents.events.Add(bossExplodeEvent);

                        var oldItem = board.GetItemAt(LayerId.Items, targetIndex);
                        var itemColor = oldItem.GetComponent<ItemColor>(CId.ItemColor);
                        var colorId = itemColor.id;
                        var disappear = board.GetItemAt(layerId, targetIndex);
                        resetItem.Dispatch(disappear);
                        board.RemoveItem(layerId, targetIndex);

                        // The type is always "a", which InitItems builds as a question box in the
                        // replaced item's color; the hitpoint argument is not used for it.
                        var item = InitItems("a", bossIndex, targetIndex, 1, colorId);
                        moveItemTo.Dispatch(item, targetIndex, DURATION, false);

                        var moving = item.GetComponent<Moving>(CId.Moving);
                        moving.delay = delay;
                        moving.equation = Alsanor.Utils.Equations.SineEaseOut;
                        var bossThrowEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        var bossThrowEvent = new ItemEvents.Event();
                        bossThrowEvent.id = ItemEventId.Throw;
                        bossThrowEvent.delay = delay;
                        bossThrowEvents.events.Add(bossThrowEvent);
                        delay += settings.bossItemSpawnDelay;
                        // Each box records the spawning set name read from the boss data above.
                        var spawnSet = item.EnsureComponent<SpawnSet>(CId.SpawnSet);
                        spawnSet.spawnSetName = spawingSetName;
                    }
                    phases.Enter(PhaseType.BossAction);
                    return;
                }
            }
            prepareNextMove.Dispatch();
        }

        /// <summary>
        /// Picks an item by cumulative weight: the last item's accumulatedProbability is the total,
        /// and the first item whose accumulatedProbability is above the SeededRandom draw is
        /// returned. With accumulated values 20, 50 and 100, a draw of 35 picks the second item;
        /// null comes back if nothing is above the draw.
        /// </summary>
        private static GameConfig.SpawingItem GetSpawningItem(GameConfig.SpawingSet spawningSet)
        {
            var probabilitySum = spawningSet.items[spawningSet.items.Count - 1].accumulatedProbability;
            var rnd = Alsanor.Utils.SeededRandom.NextInt(probabilitySum);
            GameConfig.SpawingItem retItem = null;
            foreach (var item in spawningSet.items)
            {
                if (rnd < item.accumulatedProbability)
                {
                    retItem = item;
                    break;
                }
            }
            return retItem;
        }

        /// <summary>
        /// Same weighted pick as the regular attack: cumulative sums of attack probabilities serve
        /// as bounds, and the first bound above a draw in [0, sum) wins. It returns null if none
        /// does, as when all weights are zero.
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
        /// Only type "a" is built, as a question box at the source cell in the given color; other
        /// codes return an uninitialized entity.
        /// </summary>
        private Entitas.Entity InitItems(string type, int sourceIndex, int targetIndex, int hitpoints, ColorId colorId)
        {
            var item = entityCache.CreateEntity();
            switch (type)
            {
                case "a":
                    itemFactory.InitQuestionBox(item, sourceIndex, colorId);
                    break;
            }
            return item;
        }

        /// <summary>
        /// Keeps Items-layer cells marked TargetableByBoss unless their stack holds a SwapBlocking
        /// or PreventBossTargeting entity; the backward walk keeps RemoveAt from skipping entries.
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
