/*
 * Variant of the layer hit used for collateral damage: items with CollateralDelay are not hit
 * directly but are queued a delayed Triggered event, marked Triggered and kept from auto-merging,
 * while all other items take the base hit.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class HitCollateral : HitAllLayers
    {
        protected override void Hit(Entity item)
        {
            if(item.HasComponent(CId.CollateralDelay))
            {
                var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                var event1 = new ItemEvents.Event {
                    id = ItemEventId.Triggered
                };
                event1.AddBaseDelay(item);
                events.events.Add(event1);
                item.EnsureComponent(CId.Triggered);
                item.PreventComponent(CId.AutoMerging);
            }
            else
            {
                base.Hit(item);
            }
        }
    }
}
