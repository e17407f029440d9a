/*
 * For each entity it processes, reads the Reloadable stored under ReloadingBeforeHandleItem and
 * calls EnsureComponent for every listed component id.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class ReloadBeforeHandleItemSystem : Hex4System
    {
        /// <summary>
        /// Returns the single component id this system asks for.
        /// </summary>
        protected override int[] GetTypeIds()
        {
            return new int[] { CId.ReloadingBeforeHandleItem };
        }

        protected override void Process(Entity item)
        {
            Reloadable reloadable = item.GetComponent<Reloadable>(CId.ReloadingBeforeHandleItem);
            foreach (int id in reloadable.componentIdsToReload)
            {
                item.EnsureComponent(id);
            }
        }
    }
}
