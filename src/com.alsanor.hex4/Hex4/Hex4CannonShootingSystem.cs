/*
 * Fires a rotating cannon along its current Rotating direction each time it is activated, without
 * consuming its CannonShooting marker. The cells come from board.CollectInDirection rather than
 * the shared CollectIndices, and the cannon's own cell is taken out so it does not shoot itself.
 * An Activated event already queued on the item is reused rather than duplicated. Items marked
 * DissolveAfterActivation also get a Dissolve event and are passed to the remove-and-score signal.
 */
using System;
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;
using strange.extensions.signal.api;

namespace Alsanor.Hex4
{
    public class CannonShootingSystem : ShootingSystem
    {
        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem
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

        /// <summary>
        /// Process reads BoardPosition and Rotating without null checks, so both are needed on
        /// every entity it handles.
        /// </summary>
        protected override int[] GetTypeIds()
        {
            return new int[]
            {
                CId.BoardPosition,
                CId.CannonShooting,
                CId.Rotating,
                CId.Activated
            };
        }

        protected override void Process(Entity item)
        {
            // Only Activated is removed, so CannonShooting and Rotating stay and the cannon can
            // fire again on a later activation.
            item.RemoveComponent(CId.Activated);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            int direction = item.GetComponent<Rotating>(CId.Rotating).direction;
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            this.board.CollectInDirection(index, direction, dictionary, false);
            List<int> list = new List<int>(dictionary.Keys);
            // The collected cells may include the cannon's own index; it is dropped so that Shoot
            // and the animation skip it.
            if (list.Contains(index))
            {
                list.Remove(index);
            }
            float num = 0f;
            if (item.HasComponent(CId.ItemEventsBaseDelay))
            {
                num = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
            this.animationHelper.AddDelayedAnimation(index, list, this.settings.bulletAnimationDelay, num);
            // False here, where the bullet, bomb and star systems pass true.
            this.Shoot(index, list, false);
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            // An existing Activated event is updated in place instead of adding a second one; its
            // directions and delay are overwritten.
            ItemEvents.Event @event = itemEvents.GetEventByID(ItemEventId.Activated);
            if (@event == null)
            {
                @event = new ItemEvents.Event();
                @event.id = ItemEventId.Activated;
                itemEvents.events.Add(@event);
            }
            @event.options["directions"] = new int[]
            {
                direction
            };
            @event.delay = num;
            if (item.HasComponent(CId.DissolveAfterActivation))
            {
                itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event event2 = new ItemEvents.Event();
                event2.id = ItemEventId.Dissolve;
                ItemEvents.Event event3 = event2;
                event3.AddBaseDelay(item);
                itemEvents.events.Add(event3);
                // The item is scored and removed through the signal with removeView and spawnItem
                // both false, after its Dissolve event has been queued.
                this.removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options
                {
                    removeView = false,
                    spawnItem = false
                });
            }
            // The sound shares the base delay num with the Activated event.
            PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
            playSound.audioId = AudioId.Bullet;
            playSound.delay = num;
            if (item.HasComponent(CId.Companion_Skill_Add))
            {
                this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
        }
    }
}
