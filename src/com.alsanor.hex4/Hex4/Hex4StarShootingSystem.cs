/*
 * Fires three lines from a star item and, unlike the other shooting systems, settles stone and
 * countdown bookkeeping before shooting. Process first removes StarShooting and re-adds it for
 * items that stay armed, decrementing countdowns. It then collects the lines for direction values
 * 0, 1 and 2 into one dictionary, tags each hit item with its line's direction, shoots and
 * animates. The Activated event lists NORTH_WEST, NORTH and NORTH_EAST and gathers blocked
 * directions through board.AddBlockDirs. The final branch only strips Damage and Activated,
 * reading the counts already decremented at the top.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class StarShootingSystem : ShootingSystem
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
        /// Process reads BoardPosition without a null check, so it must be present on every entity
        /// handled here.
        /// </summary>
        protected override int[] GetTypeIds()
        {
            return new int[]
            {
                CId.BoardPosition,
                CId.StarShooting,
                CId.Activated
            };
        }

        protected override void Process(Entity item)
        {
            item.RemoveComponent(CId.StarShooting);
            // Stone bombs are re-armed here at once and count one of their type toward the
            // objectives on each shot.
            if (this.itemHelper.IsStoneBomb(item))
            {
                item.AddComponent(CId.StarShooting);
                ItemType component = item.GetComponent<ItemType>(CId.ItemType);
                this.objectives.AddType(component.id, 1);
            }
            else if (this.itemHelper.IsCountDownStoneBomb(item))
            {
                RoundCount component2 = item.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
                // Example: a count of 1 becomes 0 here, so the item gets zero hitpoints and
                // Dissolvable and is not re-armed; the later branch then sees 0 and leaves Damage
                // in place.
                component2.roundCount--;
                this.AddCountDownEvent(item, component2.roundCount);
                if (component2.roundCount > 0)
                {
                    item.AddComponent(CId.StarShooting);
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
                    item.AddComponent(CId.StarShooting);
                }
                else
                {
                    item.EnsureComponent(CId.Dissolvable);
                }
            }
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            // All three lines fill one dictionary, whose keys keep the hit list free of duplicate
            // cells. Block effects are added only in each shot direction, not its opposite.
            for (int i = 0; i < 3; i++)
            {
                this.CollectIndices(index, i, dictionary, false);
                this.AddBlockDirectionEffect(index, i);
            }
            List<int> list = new List<int>(dictionary.Keys);
            float num = 0f;
            if (item.HasComponent(CId.ItemEventsBaseDelay))
            {
                num = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
            for (int j = 0; j < list.Count; j++)
            {
                // Each hit item gets Bullet_Dissolve carrying the direction stored for its cell in
                // the dictionary.
                Entity itemAt = this.board.GetItemAt(LayerId.Items, list[j]);
                Bullet_Dissolve bullet_Dissolve = itemAt.EnsureComponent<Bullet_Dissolve>(CId.Bullet_Activated);
                bullet_Dissolve.direction = dictionary[list[j]];
            }
            // Here Shoot runs before the animation is queued; the base delay num goes only to the
            // animation, the event and the sound.
            this.Shoot(index, list, true);
            this.animationHelper.AddDelayedAnimation(index, list, this.settings.bulletAnimationDelay, num);
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event @event = new ItemEvents.Event();
            @event.id = ItemEventId.Activated;
            ItemEvents.Event event2 = @event;
            event2.options["directions"] = new int[]
            {
                BoardNeighbors.NORTH_WEST,
                BoardNeighbors.NORTH,
                BoardNeighbors.NORTH_EAST
            };
            event2.delay = num;
            List<int> list2 = new List<int>();
            // Blocked directions for all three shots are gathered into one list stored as
            // ex_direction, rather than through AddExcludeDirs.
            this.board.AddBlockDirs(index, BoardNeighbors.NORTH_WEST, list2);
            this.board.AddBlockDirs(index, BoardNeighbors.NORTH_EAST, list2);
            this.board.AddBlockDirs(index, BoardNeighbors.NORTH, list2);
            event2.options["ex_direction"] = list2;
            itemEvents.events.Add(event2);
            PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
            playSound.audioId = AudioId.Bulletstar;
            playSound.delay = num;
            // Kept for plain stars; stone bombs and countdown bombs with rounds left drop it
            // below.
            item.EnsureComponent<Damage>(CId.Damage).destroy = true;
            if (this.itemHelper.IsStoneBomb(item))
            {
                item.RemoveComponent(CId.Damage);
                item.RemoveComponent(CId.Activated);
            }
            else if (this.itemHelper.IsCountDownStoneBomb(item))
            {
                RoundCount component4 = item.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
                // roundCount was already decremented at the top, so this reads the new value; at
                // zero only Activated is removed and the destroying Damage remains.
                if (component4.roundCount > 0)
                {
                    item.RemoveComponent(CId.Damage);
                    item.RemoveComponent(CId.Activated);
                }
                else
                {
                    item.RemoveComponent(CId.Activated);
                }
            }
            else if (this.itemHelper.IsCountDownBomb(item))
            {
                RoundCount component5 = item.GetComponent<RoundCount>(CId.CountDownBomb);
                if (component5.roundCount > 0)
                {
                    item.RemoveComponent(CId.Damage);
                    item.RemoveComponent(CId.Activated);
                }
                else
                {
                    item.RemoveComponent(CId.Activated);
                }
            }
            // The companion marker is removed once its flag update has run, so it is not counted
            // again.
            if (item.HasComponent(CId.Companion_Skill_Add))
            {
                this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
        }
    }
}
