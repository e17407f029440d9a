/*
 * Applies BossDamage amounts to either the current boss or a treasure box, then removes the
 * BossDamage component. Boss damage is scored, added to the Boss objective and passed to both
 * passive-skill trackers, with the remaining hitpoints derived from the level's win condition.
 * Treasure damage is taken off the box's own counter. Each hit queues HitpointsChanged events, and
 * reaching zero runs the matching clean-up, which marks the tiles DeadBoss for
 * RemoveDeadBossSystem.
 */
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class ResolveBossDamageSystem : Hex4System
    {
        protected override int[] GetTypeIds()
        {
            return new int[] {CId.BossDamage};
        }

        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IBoss boss { get; set; }
        [Inject]
        public IObjectives  objectives { get; set; }
        [Inject]
        public ILevel       level { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDatePerRound { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound  passiveSkillData { get; set; }
        [Inject]
        public ISettings    settings { get; set; }
        [Inject]
        public IUIState     uiState { get; set; }

        protected override void Process(Entity item)
        {
            int damage = item.GetComponent<BossDamage>(CId.BossDamage).amount;

            if (item.HasComponent(CId.HittableBoss))
            {
                // Without a current boss, for example after an earlier hit this pass ran
                // CleanUpBoss, the damage is dropped.
                if (boss.currentBoss != null)
                {
                    AddItemEventExplosion(boss.currentBoss, item,
                        UnityEngine.Vector3.zero);

                    // The scored amount is assigned, not added, so it holds only this hit.
                    ToBeScored  tbs = boss.currentBoss.EnsureComponent<ToBeScored>(CId.ToBeScored);
                    tbs.amount = damage;

                    // Boss hitpoints are not stored on the boss. They are the level's Boss win
                    // condition (0 when absent) plus the round's extra, minus the Boss objective
                    // progress. For example, 50 + 10 with 20 counted gives 40 before the hit, and
                    // 15 damage leaves 25.
                    int wincon = 0;
                    level.typeWinningConditions.TryGetValue(ItemTypeId.Boss, out wincon);
                    int globalWinCon = wincon + round.GetExtraWinningCondition(ItemTypeId.Boss);

                        int beforeHitpoints = globalWinCon - objectives.GetTypeCount(ItemTypeId.Boss);
                        // Add Objectives
                        objectives.AddType(ItemTypeId.Boss, damage);
                        objectives.AddType(ItemTypeId.BossHit, 1);
                        
                        // afterHitpoints is read after this call, so any change it makes to the
                        // objectives counts toward the remaining hitpoints.
                        passiveSkillData.UpdateBoss(objectives, damage);
                        
                        int afterHitpoints = globalWinCon - objectives.GetTypeCount(ItemTypeId.Boss);

                        ItemEvents.Event    damageEvent = AddItemEventDamage(boss.currentBoss, item, afterHitpoints, beforeHitpoints);                        
                        passiveSkillDatePerRound.UpdateBoss(boss, damageEvent, objectives, damage);
                        
                        if (afterHitpoints <= 0)
                        {
                            CleanUpBoss(item, boss.currentBoss);
                        }
                }
            }
            else if (item.HasComponent(CId.HittableTreasureBox))
            {
                TreasureBlood   tb = item.GetComponent<TreasureBlood>(CId.TreasureBox);
                // Hitpoints are counted in whole levels through integer division. For example, a
                // treasureBlood of 100 over 4 levels is 25 per level, so a count of 60 is level 2,
                // and 20 damage drops it to 40, which is level 1.
                int levelHealth = settings.treasureBlood / settings.treasureLevels;
                int before_hp = tb.count / levelHealth;
                tb.count -= damage;
                int after_hp = tb.count / levelHealth;

                // Clean-up runs before the damage event is queued, and the event still goes on
                // this item.
                if (tb.count <= 0)
                {
                    CleanUpTreasureBox(item);
                }
                ItemEvents.Event damageEvent = AddTreasureBoxEventDamage(item, after_hp, before_hp);
            }

            item.RemoveComponent(CId.BossDamage);
        }

        /// <summary>
        /// Queues HitpointsChanged on the boss with the start and end values and the stun state,
        /// delayed by the hitting item's base delay. The event is returned for the per-round skill
        /// update.
        /// </summary>
        private ItemEvents.Event AddItemEventDamage(Entity item, Entity delayItem, int hitpoints, int hitpointsStart)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.HitpointsChanged };

            e.options["hitpointsStart"]   = hitpointsStart;
            e.options["hitpoints"]   = hitpoints;
            e.options["stunned"]     = boss.isStunned;

            e.AddBaseDelay(delayItem);

            events.events.Add(e);

            return e;
        }

        /// <summary>
        /// Queues the same event for a treasure box, without the stun flag or base delay.
        /// </summary>
        private ItemEvents.Event AddTreasureBoxEventDamage(Entity item, int hitpoints, int hitpointsStart)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.HitpointsChanged };

            e.options["hitpointsStart"]   = hitpointsStart;
            e.options["hitpoints"]   = hitpoints;

            events.events.Add(e);

            return e;
        }

        private void AddItemEventExplosion(Entity item, Entity delayItem, 
            UnityEngine.Vector3 offset)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.Hit };
            e.options["offset"] = offset;
            e.AddBaseDelay(delayItem);

            events.events.Add(e);
        }

        private void CleanUpTreasureBox(Entity item)
        {
            // The destruction sound delay is set to the hitting item's base delay when it has one,
            // then pushed back by 1.2 s.
            PlaySound psound = item.EnsureComponent<PlaySound>(CId.PlaySound);
            psound.audioId = AudioId.BossDestroyed;
            if (item.HasComponent(CId.ItemEventsBaseDelay))
            {
                psound.delay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
            psound.delay += 1.2F;

            // Every treasure tile on the items layer, not only the hit one, loses its treasure
            // components and gets DeadBoss.
            System.Collections.Generic.IEnumerable<Entity> touched = board.FindItemsWithComponent(LayerId.Items, 
                CId.HittableTreasureBox);

            foreach (Entity x in touched)
            {
                x.RemoveComponent(CId.HittableTreasureBox);
                x.RemoveComponent(CId.TreasureBox);
                x.RemoveComponent(CId.TreasureBoxPivot);
                x.EnsureComponent(CId.DeadBoss);
            }
        }

        private void CleanUpBoss(Entity item, Entity bossPivot)
        {
            // Clearing currentBoss first makes any later BossDamage in the same pass skip the boss
            // branch.
            boss.currentBoss = null;

            PlaySound psound = bossPivot.EnsureComponent<PlaySound>(CId.PlaySound);
            psound.audioId = AudioId.BossDestroyed;
            if (item.HasComponent(CId.ItemEventsBaseDelay))
            {
                psound.delay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
            psound.delay += 1.2F;

            // Every boss tile is stripped of HittableBoss, has Boss and BossPivot prevented, and
            // gets DeadBoss.
            System.Collections.Generic.IEnumerable<Entity> touched = board.FindItemsWithComponent(LayerId.Items, 
                CId.HittableBoss);

            foreach (Entity x in touched)
            {
                x.RemoveComponent(CId.HittableBoss);
                x.PreventComponent(CId.Boss);
                x.PreventComponent(CId.BossPivot);
                x.EnsureComponent(CId.DeadBoss);
            }
        }
    }
}
