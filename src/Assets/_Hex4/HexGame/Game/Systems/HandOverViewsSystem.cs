/*
 * Passes the view of an entity's hand-over target into that entity's Spider_Move events under the
 * "targetView" option. While the target has no view, the HandOverView marker is kept and nothing
 * changes. Once the view exists, the events are filled in and the marker is removed.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class HandOverViewsSystem : Hex4System
	{
		[Inject]
		public ITimeTicker	timeTicker	{ get; set; }

		[Inject]
		public AddViewComponentSignal addViewComponent { get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] {CId.HandOverView};
		}

		protected override void Process(Entity item)
		{
			HandOverSubView	sv = item.GetComponent<HandOverSubView>(CId.HandOverView);
			
			IComponentView	view = sv.handOverTarget.GetComponent<ViewComponent>(CId.ViewComponent).view;

			if (view != null)
			{
                ItemEvents  events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);


                for (int i = 0;i < events.events.Count;i++) 
                {
                    var swallowEvent = events.events[i];
                    if (swallowEvent.id == ItemEventId.Spider_Move)
                    {
                        swallowEvent.options["targetView"] = view;
                    }
                }
                item.RemoveComponent(CId.HandOverView);
            }
		}
	}
}
