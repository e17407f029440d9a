/*
 * Attaches an entity's view once it is flagged for adding. The view is dispatched with a name
 * suffix built from the board index, the flag is cleared, and a screen-position update is
 * requested.
 */
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class AddItemViewSystem : Hex4System
	{		
		[Inject]
        public AddViewComponentSignal addViewComponent {get; set;}
		
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.ViewComponent, CId.AddItemView  };
		}

		protected override void Process(Entity item)
		{
			BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
			// Entities without a BoardPosition fall back to index 0, so the suffix is "_0". Index
			// 7 gives "_7".
			int boardIndex = 0;
			if (boardPosition != null)
			{
				boardIndex = boardPosition.index;
			}
			ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
			addViewComponent.Dispatch( viewComponent, "_" + boardIndex );
			item.RemoveComponent( CId.AddItemView );
			item.EnsureComponent(CId.UpdateScreenPosition);
		}
	}
}
