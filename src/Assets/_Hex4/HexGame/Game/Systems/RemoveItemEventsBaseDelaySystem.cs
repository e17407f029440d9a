/*
 * Strips ItemEventsBaseDelay from each entity carrying it, so a base delay set on an item lasts
 * only until this system runs.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class RemoveItemEventsBaseDelaySystem : Hex4System
    {
        protected override int[] GetTypeIds()
        {
            return new int[] { CId.ItemEventsBaseDelay};
        }

        protected override void Process(Entity item)
        {
            item.RemoveComponent(CId.ItemEventsBaseDelay);
        }
    }
}
