/*
 * Hits the stack of items in one board cell, top layer first, and plays at most one layer-hit
 * sound. Execute collects the items to hit, then passes each one to the virtual Hit, which by
 * default dispatches HitItemSignal with the injected destroy flag; subclasses can override Hit to
 * treat items differently.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HitAllLayers : Command
    {
        [Inject] public int index { get; set; }
        [Inject] public bool destroy { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public HitItemSignal hitItem { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        public override void Execute()
        {
            var itemsToHit = CollectHittableItems();
	        for(int i = 0; i < itemsToHit.Count; i++)
	        {
		        var item = itemsToHit[i];
		        Hit(item);
			}
        }
		
        /// <summary>
        /// Walks the cell from its highest list index down. A HitStopping item is still hit but
        /// shields the layers under it; when destroying, a DestroyStopping item cancels the whole
        /// hit, though a sound already found still plays.
        /// </summary>
        System.Collections.Generic.IList<Entity> CollectHittableItems()
        {
            var itemsToHit = new System.Collections.Generic.List<Entity>();
            var itemsInCell = board.GetItemsAt(index);
            var soundKey = -1;

            for(int i = itemsInCell.Count - 1; i >= 0; i--)
            {
                var item = itemsInCell[i];
                itemsToHit.Add(item);
                var playSound = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
                if (playSound != null)
                {
                    soundKey = (int) playSound.audioId;
                }

                if (destroy)
                {
                    if (item.HasComponent(CId.DestroyStopping))
                    {
                        itemsToHit.Clear();
                        break;
                    }
                }
                else if (item.HasComponent(CId.HitStopping))
                {
                    break;
                }
            }

            // Only positive ids play, so an audio id whose value is 0 is never played here.
            if (soundKey > 0)
            {
                audioService.Play((AudioId) soundKey, true);
            }
            
            return itemsToHit;
        }

        protected virtual void Hit(Entity item)
        {
            hitItem.Dispatch(item, destroy);
        }
    }

    public class HitItemSignal : strange.extensions.signal.impl.Signal<Entity, bool>
    {
    }
}
