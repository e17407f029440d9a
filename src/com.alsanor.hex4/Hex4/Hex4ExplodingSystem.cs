/*
 * Detonates items that carry Exploding and Activated. The bomb's own cell is hit on all layers,
 * then every cell within its radius is hit as collateral, except cells shadowed behind a blocking
 * item next to the bomb. Exploding.amount counts the detonations left: while some remain the bomb
 * is turned back to Triggered, otherwise it loses Exploding and takes destroying Damage. Stone and
 * countdown bombs are the exception and re-arm with a fresh one-shot Exploding. Hits go through
 * CollectHittableItems, which walks a cell's layers from the last item to the first and stops at
 * stopper components, and then through HitCollateral or Hit.
 */
using System;
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;
using strange.extensions.signal.api;

namespace Alsanor.Hex4
{
    public class ExplodingSystem : Hex4System
    {
        [Inject]
        public IBoard board
        {
            get;
            set;
        }

        [Inject]
        public HitCollateralSignal hitCollateral
        {
            get;
            set;
        }

        [Inject]
        public HitAllLayersSignal hitAllLayers
        {
            get;
            set;
        }

        [Inject]
        public ISettings settings
        {
            get;
            set;
        }

        [Inject]
        public IAnimationHelper animationHelper
        {
            get;
            set;
        }

        [Inject]
        public HitBossSignal hitBoss
        {
            get;
            set;
        }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game
        {
            get;
            set;
        }

        [Inject]
        public IItemHelper itemHelper
        {
            get;
            set;
        }

        [Inject]
        public IObjectives objectives
        {
            get;
            set;
        }

        [Inject]
        public AddMovesSignal addMoves
        {
            get;
            set;
        }

        [Inject]
        public IRound round
        {
            get;
            set;
        }

        [Inject]
        public UpdateGameUISignal updateGameUI
        {
            get;
            set;
        }

        [Inject]
        public AddMovesFlyUISignal addMovesFlyUI
        {
            get;
            set;
        }

        /// <summary>
        /// Process reads Exploding and BoardPosition without null checks, so both must be present.
        /// </summary>
        protected override int[] GetTypeIds()
        {
            return new int[]
            {
                CId.BoardPosition,
                CId.Exploding,
                CId.Activated
            };
        }

        protected override void Process(Entity item)
        {
            item.PreventComponent(CId.AutoMerging);
            Exploding exploding = item.GetComponent<Exploding>(CId.Exploding);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            // The centre cell goes through HitAllLayers, so the CollateralDelay and SpawnItem
            // handling of HitCollateralAllLayers does not apply to it.
            this.HitAllLayers(index, exploding.destroyAllLayers);
            // Decremented before the branch below: an amount of 1 becomes 0 and ends the bomb,
            // while 2 becomes 1 and it triggers again.
            exploding.amount--;
            // The outer list is indexed by ring, and ring 0 is the only ring checked for blockers.
            IList<IList<int>> neighborIndicesInRadius = this.board.GetNeighborIndicesInRadius(index, exploding.radius);
            HashSet<int> hashSet = new HashSet<int>();
            List<int> list = new List<int>();
            for (int i = 0; i < neighborIndicesInRadius.Count; i++)
            {
                IList<int> list2 = neighborIndicesInRadius[i];
                for (int j = 0; j < list2.Count; j++)
                {
                    int num = list2[j];
                    Entity itemAt = this.board.GetItemAt(LayerId.Items, num);
                    // A blocker in ring 0 shadows the three cells behind it: straight on and one
                    // step turned each way. Example: a blocker in direction 2 shadows its
                    // neighbours in directions 2, 1 and 3, and (direction - 1 + 6) % 6 turns 0
                    // into 5. The blocker's own cell is still hit unless another blocker has
                    // already shadowed it.
                    if (itemAt.HasComponent(CId.BlockShootingAndExplosions) && i == 0)
                    {
                        int direction = this.board.GetDirection(index, num);
                        int direction2 = (direction - 1 + 6) % 6;
                        int direction3 = (direction + 1) % 6;
                        hashSet.Add(this.board.GetNeighborIndex(num, direction));
                        hashSet.Add(this.board.GetNeighborIndex(num, direction2));
                        hashSet.Add(this.board.GetNeighborIndex(num, direction3));
                    }
                    // Shadowed cells are skipped and never reach list, so the boss hit and the
                    // animation leave them out too. Only cells added to the set before this check
                    // are skipped, so ring 0 must be visited before the outer rings.
                    if (!hashSet.Contains(num))
                    {
                        this.HitCollateralAllLayers(num, exploding.destroyAllLayers);
                        list.Add(num);
                    }
                }
            }
            this.passiveSkillDataPerRound_Game.UpdateBombFlag();
            // The count passed equals the number of cells actually hit, after shadowed ones are
            // removed.
            this.hitBoss.Dispatch(list, list.Count, true);
            float num2 = 0f;
            if (item.HasComponent(CId.ItemEventsBaseDelay))
            {
                num2 = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
            this.animationHelper.AddDelayedAnimation(index, list, this.settings.bombAnimationDelay, num2);
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event @event = new ItemEvents.Event();
            @event.id = ItemEventId.Activated;
            ItemEvents.Event event2 = @event;
            event2.delay = num2;
            itemEvents.events.Add(event2);
            // Bombs with detonations left become Triggered instead of Activated. The Triggered
            // event is inserted at the front so it comes before the Activated event just added,
            // and Damage is dropped so the item survives.
            if (exploding.amount > 0)
            {
                @event = new ItemEvents.Event();
                @event.id = ItemEventId.Triggered;
                ItemEvents.Event event3 = @event;
                event3.delay = num2;
                itemEvents.events.Insert(0, event3);
                item.RemoveComponent(CId.Activated);
                item.AddComponent(CId.Triggered);
                item.RemoveComponent(CId.Damage);
                // The companion marker is kept here, so the flag is updated again on every later
                // detonation until the final one removes it.
                if (item.HasComponent(CId.Companion_Skill_Add))
                {
                    this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                }
            }
            else
            {
                // Radius is saved before Exploding is removed so that the re-armed component below
                // can reuse it.
                int radius = item.GetComponent<Exploding>(CId.Exploding).radius;
                item.RemoveComponent(CId.Exploding);
                item.EnsureComponent<Damage>(CId.Damage).destroy = true;
                if (this.itemHelper.IsStoneBomb(item))
                {
                    // Stone bombs get a fresh single detonation with destroyAllLayers taken from
                    // settings; the countdown bombs below always get false.
                    Exploding exploding2 = item.AddComponent<Exploding>(CId.Exploding);
                    exploding2.radius = radius;
                    exploding2.amount = 1;
                    exploding2.destroyAllLayers = this.settings.bombDestroysAllLayers;
                    item.RemoveComponent(CId.Damage);
                    item.RemoveComponent(CId.Activated);
                    ItemType component = item.GetComponent<ItemType>(CId.ItemType);
                    this.objectives.AddType(component.id, 1);
                }
                else if (this.itemHelper.IsCountDownStoneBomb(item))
                {
                    RoundCount component2 = item.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
                    // Example: roundCount 1 becomes 0, so the bomb gets zero hitpoints and
                    // Dissolvable and keeps its destroying Damage; any higher value re-arms it.
                    component2.roundCount--;
                    this.AddCountDownEvent(item, component2.roundCount);
                    if (component2.roundCount > 0)
                    {
                        Exploding exploding3 = item.AddComponent<Exploding>(CId.Exploding);
                        exploding3.radius = radius;
                        exploding3.amount = 1;
                        exploding3.destroyAllLayers = false;
                        item.RemoveComponent(CId.Damage);
                        item.RemoveComponent(CId.Activated);
                    }
                    else
                    {
                        Hitpoints hitpoints = item.EnsureComponent<Hitpoints>(CId.Hitpoints);
                        hitpoints.amount = 0;
                        item.AddComponent(CId.Dissolvable);
                    }
                }
                else if (this.itemHelper.IsCountDownBomb(item))
                {
                    RoundCount component3 = item.GetComponent<RoundCount>(CId.CountDownBomb);
                    component3.roundCount--;
                    this.AddCountDownEvent(item, component3.roundCount);
                    if (component3.roundCount > 0)
                    {
                        Exploding exploding4 = item.AddComponent<Exploding>(CId.Exploding);
                        exploding4.radius = radius;
                        exploding4.amount = 1;
                        exploding4.destroyAllLayers = false;
                        item.RemoveComponent(CId.Damage);
                        item.RemoveComponent(CId.Activated);
                    }
                    else
                    {
                        item.EnsureComponent(CId.Dissolvable);
                    }
                }
                if (item.HasComponent(CId.Companion_Skill_Add))
                {
                    this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                    item.RemoveComponent(CId.Companion_Skill_Add);
                }
            }
            PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
            // exploding still refers to the component read at the start, so its radius decides the
            // sound even after Exploding was removed. A radius above 1 plays BombBig, otherwise
            // BombSmall.
            playSound.audioId = ((exploding.radius > 1) ? AudioId.BombBig : AudioId.BombSmall);
            playSound.delay = num2;
        }

        /// <summary>
        /// Collects the items at a cell from the last entry of GetItemsAt down to the first,
        /// including each stopper before halting. In destroy mode a DestroyStopping item clears
        /// everything gathered so far, so nothing at the cell is hit. A DestroyStoppingLowerLayer
        /// item keeps what was gathered, itself included. Without destroy, HitStopping ends the
        /// walk after itself. Example: with three items and the middle one marked HitStopping, only
        /// the last two entries are returned.
        /// </summary>
        private IList<Entity> CollectHittableItems(int index, bool destroy)
        {
            List<Entity> list = new List<Entity>();
            IList<Entity> itemsAt = this.board.GetItemsAt(index);
            int audioId = -1;
            for (int i = itemsAt.Count - 1; i >= 0; i--)
            {
                Entity entity = itemsAt[i];
                list.Add(entity);
                PlaySound component = entity.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
                if (component != null)
                {
                    audioId = (int)component.audioId;
                }
                if (destroy)
                {
                    if (entity.HasComponent(CId.DestroyStopping))
                    {
                        list.Clear();
                        break;
                    }
                    if (entity.HasComponent(CId.DestroyStoppingLowerLayer))
                    {
                        break;
                    }
                }
                else if (entity.HasComponent(CId.HitStopping))
                {
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// Items carrying SpawnItem are always hit without destroy, whatever the explosion's
        /// setting.
        /// </summary>
        public void HitCollateralAllLayers(int index, bool destroy)
        {
            IList<Entity> list = this.CollectHittableItems(index, destroy);
            for (int i = 0; i < list.Count; i++)
            {
                Entity entity = list[i];
                if (entity.HasComponent(CId.SpawnItem))
                {
                    this.HitCollateral(entity, false);
                }
                else
                {
                    this.HitCollateral(entity, destroy);
                }
            }
        }

        /// <summary>
        /// Items with CollateralDelay are not damaged now. They get a Triggered event with their
        /// base delay and the Triggered component, and AutoMerging is prevented on them.
        /// </summary>
        protected void HitCollateral(Entity item, bool destroy)
        {
            if (item.HasComponent(CId.CollateralDelay))
            {
                ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event @event = new ItemEvents.Event();
                @event.id = ItemEventId.Triggered;
                ItemEvents.Event event2 = @event;
                event2.AddBaseDelay(item);
                itemEvents.events.Add(event2);
                item.EnsureComponent(CId.Triggered);
                item.PreventComponent(CId.AutoMerging);
            }
            else
            {
                this.Hit(item, destroy);
            }
        }

        /// <summary>
        /// Hits every collected item directly, with no SpawnItem or CollateralDelay exception.
        /// </summary>
        public void HitAllLayers(int index, bool destroy)
        {
            IList<Entity> list = this.CollectHittableItems(index, destroy);
            for (int i = 0; i < list.Count; i++)
            {
                Entity entity = list[i];
                this.Hit(entity, destroy);
            }
        }

        protected void Hit(Entity item, bool destroy)
        {
            this.HitItem(item, destroy);
        }

        /// <summary>
        /// An item marked ActivateOnceOnHit and still holding ToActivateOnceOnHit is activated on
        /// its first hit instead of damaged; removing ToActivateOnceOnHit sends later hits to the
        /// Hitpoints path. Otherwise an item with Hitpoints gets Damage, and destroy is OR'ed so a
        /// non-destroying hit never weakens an earlier destroying one. TriggerWhenHit is checked on
        /// its own and can apply on top of either path.
        /// </summary>
        public void HitItem(Entity item, bool destroy)
        {
            if (item.HasComponent(CId.ActivateOnceOnHit) && (item.HasComponent(CId.ToActivateOnceOnHit) && !item.HasComponent(CId.Activated)))
            {
                ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event @event = new ItemEvents.Event();
                @event.id = ItemEventId.Activated;
                ItemEvents.Event event2 = @event;
                itemEvents.events.Add(event2);
                item.RemoveComponent(CId.ToActivateOnceOnHit);
                item.EnsureComponent<Activated>(CId.Activated);
                ItemType component = item.GetComponent<ItemType>(CId.ItemType);
            }
            else if (item.HasComponent(CId.Hitpoints))
            {
                Damage damage = item.EnsureComponent<Damage>(CId.Damage);
                damage.destroy |= destroy;
            }
            if (item.HasComponent(CId.TriggerWhenHit))
            {
                ItemEvents itemEvents2 = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event @event = new ItemEvents.Event();
                @event.id = ItemEventId.Triggered;
                ItemEvents.Event event3 = @event;
                event3.AddBaseDelay(item);
                itemEvents2.events.Add(event3);
                item.EnsureComponent(CId.Triggered);
            }
        }

        /// <summary>
        /// Queues a CountDown event whose count_down option holds the round count the callers have
        /// already decremented. The option is set after the event joins the list, on the same event
        /// object.
        /// </summary>
        protected void AddCountDownEvent(Entity item, int roundCount)
        {
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event @event = new ItemEvents.Event();
            @event.id = ItemEventId.CountDown;
            ItemEvents.Event event2 = @event;
            itemEvents.events.Add(event2);
            event2.options["count_down"] = roundCount;
        }
    }
}
