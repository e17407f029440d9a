/*
 * Handles an activated color-shooting item. It reads the index and color, lets the item be hit
 * first, queues an Activated item event, and dispatches the spawn signal with tag "s" for that
 * color from the item's index. The item is then marked for destruction and given the bullet sound.
 */
using Entitas;
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ColorShootingSystem : ColorHandlingSystem
	{			
		[Inject]
		public SpawnItemOnColorsSignal spawnItemOnColors {get; set;}
		
		[Inject]
		public ISettings settings {get; set;}
		
		[Inject]
		public RemoveAndScoreItemSignal removeAndScoreItem {get; set;}
		
		[Inject]
		public IItemFactory itemFactory {get; set;}
		
		protected override int[] GetTypeIds()
		{
			return new int[]{ CId.BoardPosition, CId.ColorShooting, CId.Activated };
		}
		
		protected override void Process( Entity item )
		{
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            ColorId colorId = GetColorId( item );
            HitItem(item); // Let item be affected by colorsolving bomb first.
			
            item.RemoveComponent(CId.ColorShooting);
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
            ItemEvents.Event itemEvent = new ItemEvents.Event{ id = ItemEventId.Activated };
            itemEvents.events.Add(itemEvent);
			
            // A new, empty list is passed with each dispatch and is not read here afterwards.
            List<int> processedIndices = new List<int>();
            spawnItemOnColors.Dispatch(  new ReturnValue<ColorId>{ value = colorId }, "s", processedIndices, index );

            // Destroying damage means ResolveDamageSystem sets hitpoints to 0 whatever they were,
            // so 3 becomes 0 rather than 2.
            item.EnsureComponent<Damage>(CId.Damage).destroy = true;

            PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
            playSound.audioId = AudioId.Rainbullet;
		}
	}
}
