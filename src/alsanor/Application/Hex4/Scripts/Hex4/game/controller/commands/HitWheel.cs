/*
 * Applies a color hit to wheel items next to a match; each wheel that needs the hit color
 * activates it. A wheel that becomes complete triggers a board-wide collateral hit, a boss hit,
 * and its own scoring and dissolving. Otherwise the wheel gets a delayed color event, and the
 * combo items get merge events aimed at it. All visual effects are queued as ItemEvents on the
 * entities.
 */
using Alsanor.Hex4;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HitWheel : Command
    {
        /// <summary>
        /// The delay, in seconds, applied to the color event and the triggered event.
        /// </summary>
        private const float DELAY = 0.8f; // seconds

        [Inject] public HitWheelData hitWheelData { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }
        [Inject] public DissolveItemSignal dissolveItem { get; set; }
        [Inject] public HitCollateralSignal hitCollateral { get; set; }
        [Inject] public HitBossSignal hitBoss { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }
        public override void Execute()
        {
            foreach (int index in hitWheelData.neighborIndices) {
                Entitas.Entity item = board.GetItemAt(LayerId.Items, index);

                // Only wheels that are not under a cover constraint react.
                if (item.HasComponent(CId.Wheel)&& itemHelper.IsCoverConstrain(index)==false) {
                    Wheel wheel = item.GetComponent<Wheel>(CId.Wheel);

                    if (wheel.IsNeededColor(hitWheelData.hitColor)) {
                        ColorId hitColor = wheel.ActivateColor(hitWheelData.hitColor);
                        // Completion is checked right after activation, so the hit that fills the
                        // last color finishes the wheel instead of showing a color event.
                        if (wheel.IsComplete) {
                            OnWheelFinished(item);
                        }
                        else {
                            ItemEvents.Event activateColorEvent = AddItemEven(item, ItemEventId.ActivateColor, DELAY);
                            activateColorEvent.options["color"] = hitColor;
                            TriggerMergeEffect(item);
                        }
                    }
                }
            }
        }

        //Trigger visual merge effect on the combo items
        private void TriggerMergeEffect(Entitas.Entity wheel)
        {
            // Every combo item gets a merge event that targets the wheel's screen position.
            int index = wheel.GetComponent<BoardPosition>(CId.BoardPosition).index;
            UnityEngine.Vector2 wheelPosition = board.GetScreenPos(index);

            foreach (int comboIndex in hitWheelData.comboIndices) {
                Entitas.Entity comboItem = board.GetItemAt(LayerId.Items, comboIndex);
                ItemEvents.Event eventData = AddItemEven(comboItem, ItemEventId.Merge);
                eventData.options["targetPosition"] = wheelPosition;
            }
        }

        private void OnWheelFinished(Entitas.Entity item)
        {
            int finishedParts = 0;
            // Each board cell gets a collateral hit. Cells whose item has a color are counted, and
            // the count is passed to the boss hit.
            foreach (int index in board.allIndices) {
                hitCollateral.Dispatch(index, false);
                Entity itemEntity = board.GetItemAt(LayerId.Items, index);

                if (itemEntity.HasComponent(CId.ItemColor)) {
                    finishedParts++;
                }
            }
            hitBoss.Dispatch(board.allIndices, finishedParts, true);

            AddItemEven(item, ItemEventId.Triggered, DELAY);

            // Registers one objective and adds a charge before scoring.
            var register = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
            register.amount = 1;
            item.EnsureComponent(CId.Charge);

            // Score wheel
            item.EnsureComponent<ToBeScored>(CId.ToBeScored);
            // The wheel is scored without removing its view or spawning a replacement, and is then
            // dissolved.
            removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options { removeView = false, spawnItem = false });
            dissolveItem.Dispatch(item);
        }

        /// <summary>
        /// Returns the queued event so callers can add options to it.
        /// </summary>
        private ItemEvents.Event AddItemEven(Entitas.Entity item, ItemEventId id, float delay = 0)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event eventData;
            events.events.Add(eventData = new ItemEvents.Event {
                id = id,
                delay = delay
            });
            return eventData;
        }
    }
}
