/*
 * Fires a single straight bullet from an activated item and schedules its visuals, sound and
 * damage. The direction comes from the cell that activated the item, or from a ShootingDirection
 * component if one is present. CollectIndices gathers the cells on that line, and each item hit is
 * tagged with the direction stored for its cell. The animation, the Activated event and the sound
 * all take their delay from the item's ItemEventsBaseDelay, or zero without it. Stone and
 * countdown bombs are re-armed with BulletShooting until a countdown runs out.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class BulletShootingSystem : ShootingSystem
    {
        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game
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

        /// <summary>
        /// Process reads BoardPosition and Activated unchecked, so both must be present on every
        /// entity passed in.
        /// </summary>
        protected override int[] GetTypeIds()
        {
            return new int[]
            {
                CId.BoardPosition,
                CId.BulletShooting,
                CId.Activated
            };
        }

        protected override void Process(Entity item)
        {
            // Read before any component changes so the stone-bomb branch can report this type to
            // the objectives.
            ItemType component = item.GetComponent<ItemType>(CId.ItemType);
            item.RemoveComponent(CId.BulletShooting);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            int fromIndex = item.GetComponent<Activated>(CId.Activated).fromIndex;
            int direction = this.GetDirection(index, fromIndex);
            if (item.HasComponent(CId.ShootingDirection))
            {
                direction = item.GetComponent<ShootingDirection>(CId.ShootingDirection).direction;
            }
            // Maps each cell on the line to a direction value, which is copied onto the hit item
            // below.
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            this.CollectIndices(index, direction, dictionary, false);
            List<int> list = new List<int>(dictionary.Keys);
            float num = 0f;
            if (item.HasComponent(CId.ItemEventsBaseDelay))
            {
                num = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
            for (int i = 0; i < list.Count; i++)
            {
                Entity itemAt = this.board.GetItemAt(LayerId.Items, list[i]);
                // Each hit item on the Items layer receives Bullet_Dissolve under the
                // Bullet_Activated id, carrying the direction stored for its cell.
                Bullet_Dissolve bullet_Dissolve = itemAt.EnsureComponent<Bullet_Dissolve>(CId.Bullet_Activated);
                bullet_Dissolve.direction = dictionary[list[i]];
            }
            this.AddBlockDirectionEffect(index, direction);
            this.AddBlockDirectionEffect(index, BoardNeighbors.OPPOSITE_OF(direction));
            // The same base delay num offsets the animation, the Activated event and the sound,
            // keeping them in step.
            this.animationHelper.AddDelayedAnimation(index, list, this.settings.bulletAnimationDelay, num);
            this.Shoot(index, list, true);
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event @event = new ItemEvents.Event();
            @event.id = ItemEventId.Activated;
            ItemEvents.Event event2 = @event;
            event2.options["directions"] = new int[]
            {
                direction
            };
            event2.delay = num;
            // Offset 0 with only the bullet's own cell, since a bullet has no side lines.
            this.AddExcludeDirs(event2, index, direction, 0);
            itemEvents.events.Add(event2);
            PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
            playSound.audioId = AudioId.Bullet;
            playSound.delay = num;
            // Set for every bullet item; the branches below remove it again from stone bombs and
            // from countdown bombs that still have rounds left.
            item.EnsureComponent<Damage>(CId.Damage).destroy = true;
            if (this.itemHelper.IsStoneBomb(item))
            {
                item.RemoveComponent(CId.Damage);
                item.RemoveComponent(CId.Activated);
                item.AddComponent(CId.BulletShooting);
                this.objectives.AddType(component.id, 1);
            }
            else if (this.itemHelper.IsCountDownStoneBomb(item))
            {
                RoundCount component2 = item.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
                // Example: a count of 1 becomes 0, so hitpoints are set to 0 and Dissolvable is
                // added while Damage stays; a count of 3 becomes 2 and the item re-arms.
                component2.roundCount--;
                this.AddCountDownEvent(item, component2.roundCount);
                if (component2.roundCount > 0)
                {
                    item.RemoveComponent(CId.Damage);
                    item.RemoveComponent(CId.Activated);
                    item.AddComponent(CId.BulletShooting);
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
                    item.RemoveComponent(CId.Damage);
                    item.RemoveComponent(CId.Activated);
                    item.AddComponent(CId.BulletShooting);
                }
                else
                {
                    // At zero only Dissolvable is ensured; hitpoints are left untouched, unlike
                    // the stone countdown case.
                    item.EnsureComponent(CId.Dissolvable);
                }
            }
            // Companion_Skill_Add is removed after the update, so the flag is raised once per
            // marked item.
            if (item.HasComponent(CId.Companion_Skill_Add))
            {
                this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
        }
    }
}
