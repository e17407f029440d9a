/*
 * System over entities with the ReloadingAfterSwap component. For each one it reads the Reloadable
 * data stored under that id and ensures that every listed component id is present on the entity.
 * CheckSwapping runs it once per accepted swap.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class ReloadAfterSwap : Hex4System
    {
        protected override int[] GetTypeIds()
        {
            return new int[] { CId.ReloadingAfterSwap };
        }

        protected override void Process(Entity item)
        {
            var reloadable = item.GetComponent<Reloadable>(CId.ReloadingAfterSwap);

            foreach (var componentId in reloadable.componentIdsToReload)
            {
                item.EnsureComponent(componentId);
            }
        }
    }
}
