using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	// What an item's view is to play, gathered during a phase (RenderItemEventsSystem hands them on).
	public class ItemEvents : Hex4Component
	{
		public List<Event> events = new List<Event>();

		public Event GetEventByID(ItemEventId id)
		{
			return events.Find(e => e.id == id);
		}

		public class Event
		{
			public ItemEventId id;
			public float delay;
			public Dictionary<string, object> options = new Dictionary<string, object>();

			// Starts the event after the item's base delay (CId.ItemEventsBaseDelay), if it has one.
			public void AddBaseDelay(Entity item)
			{
				var baseDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay);
				if (baseDelay != null)
				{
					delay += baseDelay.delay;
				}
			}
		}
	}
}
