using Entitas;

namespace Alsanor.Hex4
{
	// The base of the systems that act on all items of one color (rainbows and their kin).
	public abstract class ColorHandlingSystem : Hex4System
	{
		[Inject]
		public IBoard board {get; set;}

		[Inject]
		public HitItemSignal hitItem {get; set;}

		// The color the item was set off with (the color of the item swapped with it), or None.
		protected ColorId GetColorId( Entity item )
		{
			Activated activated = item.GetComponent<Activated>( CId.Activated );
			return activated == null ? ColorId.None : activated.color;
		}

		protected void HitItem( Entity item )
		{
			hitItem.Dispatch( item, false );
		}

		protected void AddCountDownEvent( Entity item, int roundCount )
		{
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
			ItemEvents.Event countDown = new ItemEvents.Event{ id = ItemEventId.CountDown };
			countDown.options[ "count_down" ] = roundCount;
			itemEvents.events.Add(countDown);
		}
	}
}
