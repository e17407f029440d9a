/*
 * Fires an activated cross-shooting item along directions 1 and 2. Each reached cell is mapped to
 * the direction that reached it and tagged with a Bullet_Activated carrying that direction, then
 * the shot and delayed bullet animations start. The item gets an Activated event with the
 * north-west and north-east directions and their blocked directions, a sound, and destroying
 * Damage. All of these are offset by the item's base delay when it has one.
 */
using Entitas;
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class CrossShootingSystem : ShootingSystem
	{		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game {get; set;}

		protected override int[] GetTypeIds()
		{
			return new int[]{ CId.BoardPosition, CId.CrossShooting, CId.Activated };
		}
		
		protected override void Process( Entity item )
		{
			item.RemoveComponent(CId.CrossShooting);
			
			int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			
			// Dictionary keys are unique, so each reached cell appears once even if both
			// directions reach it.
			Dictionary<int, int> map = new Dictionary<int, int>();
			for(int dir = 1; dir < 3; dir++)
			{
				CollectIndices( index, dir, map, false );
			}
			
			List<int> keys = new List<int>( map.Keys );
			float delay = 0f;
			// Without an ItemEventsBaseDelay component the delay stays 0. Otherwise the same value
			// offsets the animation, the event and the sound below.
			if (item.HasComponent(CId.ItemEventsBaseDelay))
			{
				delay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
			}
			for(int k = 0; k < keys.Count; k++)
			{
				Entity hitItem = board.GetItemAt( LayerId.Items, keys[k] );
				// If another shot already tagged the target, EnsureComponent reuses that component
				// and this direction overwrites it.
				Bullet_Dissolve hit = hitItem.EnsureComponent<Bullet_Dissolve>( CId.Bullet_Activated );
				hit.direction = map[ keys[k] ];
			}
			Shoot(index, keys, true);
			animationHelper.AddDelayedAnimation(index, keys, settings.bulletAnimationDelay, delay);

			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
			ItemEvents.Event itemEvent = new ItemEvents.Event{ id = ItemEventId.Activated };
			itemEvent.options[ "directions" ] = new int[]{ BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH_EAST }; 
			itemEvent.delay = delay;
			List<int> exDirections = new List<int>();
			// Blocked directions for both diagonals are gathered into one list stored in the event
			// options.
			board.AddBlockDirs( index, BoardNeighbors.NORTH_WEST, exDirections );
			board.AddBlockDirs( index, BoardNeighbors.NORTH_EAST, exDirections );
			itemEvent.options[ "ex_direction" ] = exDirections; 
			itemEvents.events.Add(itemEvent);
            
            
			PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
			playSound.audioId = AudioId.Bulletstar;
			playSound.delay = delay;
			
			item.EnsureComponent<Damage>(CId.Damage).destroy = true;
			// The companion flag is updated once per item, because the marker is removed right
			// after.
			if (item.HasComponent(CId.Companion_Skill_Add))
            {
                passiveSkillDataPerRound_Game.UpdateCompanionFlag();
				item.RemoveComponent(CId.Companion_Skill_Add);
            }
		}
	}
}
