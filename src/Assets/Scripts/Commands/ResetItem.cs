using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    // Clears an entity before the item factory makes it another item: its view goes (after the item's destroy
    // delay, as a recycled item's view does) and every component with it.
    public class ResetItem : Command
    {
        [Inject] public Entity item { get; set; }

        public override void Execute()
        {
            var viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
            if (viewComponent != null && viewComponent.view != null)
            {
                var destroyDelay = item.GetComponent<Delay>(CId.DelayDestroy);
                viewComponent.view.Remove(destroyDelay != null ? destroyDelay.delay : 0f);
            }
            item.RemoveAllComponents();
        }
    }
}
