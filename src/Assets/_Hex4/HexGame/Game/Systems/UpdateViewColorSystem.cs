/*
 * Pushes an item's current color to its view. An item with a BoardItemLayer is moved to the items
 * layer, gets the color's sprite unless useSpreteId is set, and is flagged UpdateLayer. Every item
 * then gets an UpdateColor event delayed by its own base delay, and the UpdateViewColor marker is
 * removed.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class UpdateViewColorSystem : Hex4System
	{
		[Inject]
		public IColors  colors { get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ItemColor, CId.UpdateViewColor};
		}

		protected override void Process(Entity item)
		{
			ItemColor   color = item.GetComponent<ItemColor>(CId.ItemColor);
            BoardItemLayer bil = item.GetComponent<BoardItemLayer>(CId.BoardItemLayer);

            if(bil != null)
                {
                    bil.id = LayerId.Items;
                if(!bil.useSpreteId)
                {
                    bil.spriteId = colors.GetSpriteId(color.id);
                }
                item.EnsureComponent(CId.UpdateLayer);
			}
			ItemEvents.Event    changeColorEvent = new ItemEvents.Event{id=ItemEventId.UpdateColor};
			changeColorEvent.options["color"] = color.id;
			changeColorEvent.AddBaseDelay(item);
			ItemEvents  events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			events.events.Add(changeColorEvent);

			item.RemoveComponent(CId.UpdateViewColor);
		}
	}
}
