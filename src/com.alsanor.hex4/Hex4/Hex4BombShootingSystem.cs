/*
 * Fires a bomb's triple shot. It shoots a main line from the item's cell plus two parallel lines
 * that start beside it, then queues the Activated event, sound and damage for the shooter. Process
 * takes the direction from the activating cell unless a ShootingDirection component overrides it,
 * and gathers the main line through CollectIndices. It passes that line to
 * CollectNeighborLineIndices twice, once per side, and merges all three lines into one list for
 * the delayed animation and Shoot. Stone and countdown bombs then lose Damage and Activated and
 * get BombShooting back so they can fire again, until a countdown reaches zero.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class BombShootingSystem : ShootingSystem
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
        /// Process reads BoardPosition and Activated with no null check, so an entity reaching it
        /// must carry both of these ids.
        /// </summary>
        protected override int[] GetTypeIds()
        {
            return new int[]
            {
                CId.BoardPosition,
                CId.BombShooting,
                CId.Activated
            };
        }

        protected override void Process(Entity item)
        {
            // Removed up front; the stone and countdown branches below add it back when the bomb
            // is to stay armed.
            item.RemoveComponent(CId.BombShooting);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            int fromIndex = item.GetComponent<Activated>(CId.Activated).fromIndex;
            // A ShootingDirection component, when present, wins over the direction derived from
            // the activating neighbour.
            int direction = this.GetDirection(index, fromIndex);
            if (item.HasComponent(CId.ShootingDirection))
            {
                direction = item.GetComponent<ShootingDirection>(CId.ShootingDirection).direction;
            }
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            // The dictionary keys are the board indices on the main line; only the keys are used
            // here.
            this.CollectIndices(index, direction, dictionary, false);
            this.AddBlockDirectionEffect(index, direction);
            // The line runs both ways through the bomb's cell, so the block effect is added for
            // the direction and for its opposite.
            this.AddBlockDirectionEffect(index, BoardNeighbors.OPPOSITE_OF(direction));
            List<int> list = new List<int>(dictionary.Keys);
            // Side lines use offsets -1 and +1, turning the direction one step each way to find a
            // starting cell beside the main line.
            Dictionary<int, int> dictionary2 = this.CollectNeighborLineIndices(direction, -1, list);
            Dictionary<int, int> dictionary3 = this.CollectNeighborLineIndices(direction, 1, list);
            List<int> list2 = new List<int>(dictionary2.Keys);
            List<int> list3 = new List<int>(dictionary3.Keys);
            // Side cells are appended after the main line so that one animation call and one Shoot
            // call cover all three lines.
            list.AddRange(list2);
            list.AddRange(list3);
            this.animationHelper.AddDelayedAnimation(index, list, this.settings.bulletAnimationDelay, 0f);
            this.Shoot(index, list, true);
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event @event = new ItemEvents.Event();
            @event.id = ItemEventId.Activated;
            ItemEvents.Event event2 = @event;
            event2.options["directions"] = new int[]
            {
                direction
            };
            // AddExcludeDirs runs for the bomb's own cell with offset 0 and for the first
            // collected cell of each side line with its matching offset; a side line that found no
            // start cell adds nothing.
            event2.options["triple"] = true;
            this.AddExcludeDirs(event2, index, direction, 0);
            if (list2.Count > 0)
            {
                this.AddExcludeDirs(event2, list2[0], direction, -1);
            }
            if (list3.Count > 0)
            {
                this.AddExcludeDirs(event2, list3[0], direction, 1);
            }
            itemEvents.events.Add(event2);
            PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
            playSound.audioId = AudioId.Bulletbomb;
            // Plain bombs keep this Damage with destroy set; the branches below undo it for items
            // that must survive.
            item.EnsureComponent<Damage>(CId.Damage).destroy = true;
            if (this.itemHelper.IsStoneBomb(item))
            {
                item.RemoveComponent(CId.Damage);
                item.RemoveComponent(CId.Activated);
                item.AddComponent(CId.BombShooting);
                ItemType component = item.GetComponent<ItemType>(CId.ItemType);
                // A stone bomb never runs out: it is re-armed every time, and each shot counts one
                // of its type toward the objectives.
                this.objectives.AddType(component.id, 1);
            }
            else if (this.itemHelper.IsCountDownStoneBomb(item))
            {
                RoundCount component2 = item.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
                // Example: a count of 2 drops to 1 and the bomb re-arms; a count of 1 drops to 0,
                // and the item gets zero hitpoints and Dissolvable while keeping its Damage.
                component2.roundCount--;
                this.AddCountDownEvent(item, component2.roundCount);
                if (component2.roundCount > 0)
                {
                    item.RemoveComponent(CId.Damage);
                    item.RemoveComponent(CId.Activated);
                    item.AddComponent(CId.BombShooting);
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
                    item.AddComponent(CId.BombShooting);
                }
                else
                {
                    // Unlike the stone variant, hitpoints are left as they are; Damage with
                    // destroy stays on the item.
                    item.EnsureComponent(CId.Dissolvable);
                }
            }
            // The companion flag is updated once and the marker removed, so a later shot from the
            // same item does not update it again.
            if (item.HasComponent(CId.Companion_Skill_Add))
            {
                this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
        }

        /// <summary>
        /// Picks the first cell of the given line that has a neighbour one direction step to the
        /// side, and runs a parallel line from that neighbour. Example: direction 0 with offset -1
        /// gives (0 - 1 + 6) % 6 = 5; the +6 keeps the result non-negative. The loop stops at the
        /// first neighbour index that is not negative. If none is found, or the list is empty, an
        /// empty dictionary comes back and no block effects are added.
        /// </summary>
        private Dictionary<int, int> CollectNeighborLineIndices(int direction, int offset, IList<int> indices)
        {
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            int num = -1;
            for (int i = 0; num < 0 && i < indices.Count; i++)
            {
                int index = indices[i];
                int direction2 = (direction + offset + 6) % 6;
                num = this.board.GetNeighborIndex(index, direction2);
            }
            if (num >= 0)
            {
                this.AddBlockDirectionEffect(num, direction);
                this.AddBlockDirectionEffect(num, BoardNeighbors.OPPOSITE_OF(direction));
                // The last argument is true here, where the main line in Process passes false.
                this.CollectIndices(num, direction, dictionary, true);
            }
            return dictionary;
        }
    }
}
