/*
 * Sweeps the whole board for an activated color-sweeping item. Every cell gets a collateral hit,
 * and cells whose item has an ItemColor after that hit are counted. The boss is then hit once with
 * all indices and that count, and a delayed Triggered item event is queued. A stone bomb re-arms
 * and credits one objective. Any other item is registered for objectives, charging and scoring,
 * then removed with its view kept and dissolved.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ColorSweepingSystem : ColorHandlingSystem
	{
		const float DELAY = 0.8f;
		[Inject]
		public IColorSweeps colorSweeps {get; set;}
		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game {get; set;}
		
		[Inject]
		public DissolveItemSignal dissolveItem {get; set;}
		
		[Inject]
		public HitCollateralSignal hitCollateral {get; set;}
		
		[Inject]
		public HitBossSignal hitBoss {get; set;}
		
		[Inject]
		public RemoveAndScoreItemSignal removeAndScoreItem {get; set;}
		
		[Inject]
        public IItemHelper itemHelper {get; set;}
		
		[Inject]
        public IObjectives objectives {get; set;}
     
		protected override int[] GetTypeIds()
		{
			return new int[]{ CId.BoardPosition, CId.ColorSweeping, CId.Activated };
		}

		protected override void Process( Entity item )
		{
			item.RemoveComponent(CId.ColorSweeping);
			int hits = 0;
			foreach (int otherIndex in board.allIndices)
			{
				hitCollateral.Dispatch( otherIndex, false );
				
				// The count is taken right after each cell's collateral hit. GetItemAt must return
				// an entity for every index, since HasComponent is called on the result.
				if ( board.GetItemAt( LayerId.Items, otherIndex ).HasComponent( CId.ItemColor ) )
				{
					hits++;
				}
			}
			// Example: if 25 cells still hold colored items after their hits, the boss signal
			// receives 25 together with every index.
			hitBoss.Dispatch( board.allIndices, hits, true );

			AddItemEven(item, ItemEventId.Triggered, DELAY);

			if (itemHelper.IsStoneBomb(item))
            {
                // For a stone bomb, ColorSweeping is restored and Activated is removed so it can
                // sweep again. Each sweep adds 1 to its type's objective.
                item.EnsureComponent(CId.ColorSweeping);
                item.RemoveComponent(CId.Activated);
                ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
                objectives.AddType(itemType.id, 1);
            }
            else
            {
                RegisterObjective registerObjective = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
                registerObjective.amount = 1;
                item.EnsureComponent(CId.Charge);
                item.EnsureComponent<ToBeScored>(CId.ToBeScored);

                // The view is kept and no item is spawned; dissolveItem is dispatched only after
                // removal and scoring are requested.
                removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options(){ removeView = false, spawnItem = false});
                dissolveItem.Dispatch( item );
            }

			
		}
		
		/// <summary>
		/// Reuses or creates the item's ItemEvents, appends one event with the given id and delay,
		/// and returns that event.
		/// </summary>
		private ItemEvents.Event AddItemEven(Entity item, ItemEventId id, float delay = 0f)
		{
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
			ItemEvents.Event itemEvent = new ItemEvents.Event{ id = id };
			itemEvent.delay = delay;
			itemEvents.events.Add(itemEvent);
			return itemEvent;
		}
	}
}
