/*
 * Dispatches the reset signal for each entity marked ToBeRemoved; this system changes no
 * components itself.
 */
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class RemoveItemSystem : Hex4System
	{		
		[Inject]
        public ResetItemSignal resetItem {get; set;}
		
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.ToBeRemoved };
		}

		protected override void Process(Entity item)
		{
			resetItem.Dispatch(item);
		}
	}
}
