/*
 * Swaps an item's Triggered component for Activated, which hands it on to the systems whose
 * matching set includes Activated.
 */
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class ActivateTriggeredSystem : Hex4System
	{		
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.Triggered };
		}

		protected override void Process(Entity item)
		{
			item.RemoveComponent( CId.Triggered );
			item.AddComponent<Activated>( CId.Activated );
		}
	}
}
