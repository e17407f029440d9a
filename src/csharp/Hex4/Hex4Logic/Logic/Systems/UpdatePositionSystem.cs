/*
 * Advances each moving entity's screen position once per tick. It counts down a start delay, then
 * eases the position from the start cell's screen coordinates toward the target cell's, and snaps
 * to the target once the elapsed time reaches the duration. On arrival it either takes the next
 * move from a queue or ends the motion, raising a bounce event and a sound when the entity is
 * flagged for one. Every frame past the delay sets the screen-position update flag for the render
 * system.
 */
namespace Alsanor.Hex4
{
    public class UpdatePositionSystem : Hex4System
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ITimeTicker timeTicker { get; set; }

        protected override int[] GetTypeIds()
        {
            return new[]
            {
                CId.Moving,
                CId.ScreenPosition
            };
        }

        protected override void Process(Entitas.Entity item)
        {
            var movingItem = item.GetComponent<Moving>(CId.Moving);
            // While the delay stays above zero, the method returns before touching the position or
            // the update flag. Example: with a delay of 0.1 and a delta of 0.016, the delay is
            // 0.004 after six frames and -0.012 on the seventh, when motion starts.
            movingItem.delay -= timeTicker.delta;
            if (movingItem.delay > 0)
            {
                return;
            }
            var position = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
            var targetCellIndex = movingItem.targetIndex;

            // Elapsed time starts counting in the same frame the delay runs out, with the full
            // delta; the delay's overshoot is not carried over.
            movingItem.elapsed += timeTicker.delta;

            float targetScreenX = board.GetScreenX(board.GetGridX(targetCellIndex));
            float targetScreenY = board.GetScreenY(board.GetGridY(targetCellIndex), board.GetGridX(targetCellIndex));
            // Example with a linear equation: start x 100, target x 200, elapsed 0.25, duration 1
            // gives 100 + 25 = 125.
            var finished = movingItem.elapsed >= movingItem.duration;
            if (!finished)
            {
                position.x = GetPos(board.GetScreenX(movingItem.startX), targetScreenX, movingItem);
                position.y = GetPos(board.GetScreenY(movingItem.startY, movingItem.startX), targetScreenY, movingItem);
            }
            else
            {
                position.x = targetScreenX;
                position.y = targetScreenY;
                if (item.HasComponent(CId.MovingQueue))
                {
                    var queue = item.GetComponent<MovingQueue>(CId.MovingQueue);
                    // The dequeued move replaces the finished one. The queue is removed as soon as
                    // it empties, so while present it holds at least one move, provided it was
                    // never added empty, since Dequeue on an empty Queue throws.
                    item.ReplaceComponent(CId.Moving, queue.queue.Dequeue());
                    if (queue.queue.Count == 0)
                    {
                        item.RemoveComponent(CId.MovingQueue);
                    }
                }
                else
                {
                    item.RemoveComponent(CId.Moving);
                    if (item.HasComponent(CId.Bounce))
                    {
                        var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        itemEvents.events.Add(new ItemEvents.Event() {id = ItemEventId.Bounce});
                        var playSound = item.AddComponent<PlaySound>(CId.PlaySound);
                        playSound.audioId = AudioId.Trickling;
                        // Removing Bounce makes the event and sound fire only once per flagged
                        // move.
                        item.RemoveComponent(CId.Bounce);
                    }
                }
            }

            // Set on the arrival frame too, so the snapped target position is rendered.
            item.EnsureComponent(CId.UpdateScreenPosition);
        }

        private float GetPos(float origin, float target, Moving movingItem)
        {
            var distance = target - origin;
            // The equation is called with elapsed, duration, a start of 0 and the full distance,
            // so its result is an offset that is added to origin.
            var value = movingItem.equation(movingItem.elapsed, movingItem.duration, 0, distance);
            return origin + value;
        }
    }
}
