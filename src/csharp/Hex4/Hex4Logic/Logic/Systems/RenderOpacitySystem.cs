/*
 * Turns a pending opacity change into an Update item event that carries the target alpha and tween
 * time, then clears the request flag so the change is sent once.
 */
namespace Alsanor.Hex4
{
    public class RenderOpacitySystem : Hex4System
    {
        protected override int[] GetTypeIds()
        {
            return new[]{ CId.ViewComponent, CId.Opacity, CId.UpdateOpacity};
        }

        protected override void Process(Entitas.Entity item)
        {
            var opacity = item.GetComponent<Opacity>(CId.Opacity);
            var viewContainer = item.GetComponent<ViewComponent>(CId.ViewComponent);
            if (viewContainer.view != null)
            {
                var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                var eventInstance = new ItemEvents.Event()
                {
                     id = ItemEventId.Update,
                };
                // The option keys "value" and "duration" are how the alpha and tween time travel
                // in the event's options.
                eventInstance.options["value"] = opacity.alpha;
                eventInstance.options["duration"] = opacity.tweenTime;
                itemEvents.events.Add(eventInstance);
            }
            // Removed even when there is no view, so the request is dropped rather than retried
            // later.
            item.RemoveComponent(CId.UpdateOpacity);
        }
    }
}
