/*
 * Gives items around an origin a start delay that grows with board distance, so animations ripple
 * outward.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
	class AnimationHelper : IAnimationHelper {

		[Inject]
		public IBoard board { get; set; }

		public void AddDelayedAnimation (int index, IList<int> affectedIndices, float animationDelay, float baseDelay = 0)
		{
			for (int i = 0; i < affectedIndices.Count; i++) {
				int affectIndex = affectedIndices [i];
				IList<Entity> items = board.GetItemsAt (affectIndex);
				for (int j = 0; j < items.Count; j++) {
					var item = items [j];
					// An item that already has a base delay keeps it, and empty items get none.
					// With baseDelay 0.1, distance 2 and animationDelay 0.05, the delay is 0.1 + 2
					// × 0.05 = 0.2.
					if (!item.HasComponent (CId.Empty) && !item.HasComponent (CId.ItemEventsBaseDelay)) {
						Delay delay = item.AddComponent<Delay> (CId.ItemEventsBaseDelay);
						delay.delay = baseDelay + board.GetDistance (index, affectIndex) * animationDelay;
					}
				}
			}
		}
	}
}
