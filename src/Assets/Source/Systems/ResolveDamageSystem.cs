/*
 * Applies one round of damage to an item with hitpoints. Hits are scored first, then hitpoints
 * drop by one, or straight to zero for destroying damage, and the loss is added to the item's
 * objective registration. A key also damages every lock cover of its color. At zero hitpoints the
 * item is flagged for charging and scoring, and dissolvable items are removed and dissolved.
 * Events describing the change are queued, then Damage and Bullet_Hit are cleared.
 */
using Entitas;
using UnityEngine;
using System;


namespace Alsanor.Hex4
{
	public class ResolveDamageSystem : Hex4System
	{
		[Inject]
        public ResetItemSignal resetItem {get; set;}
		
		[Inject]
        public ScoreItemHitsSignal scoreItemHits {get; set;}
		
		[Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem {get; set;}
		
		[Inject]
		public DissolveItemSignal dissolveItem {get; set;}
		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPer_Game {get; set;}
		
		[Inject]
		public IBoard board {get; set;}
		
		[Inject]
		public HitItemSignal hitItem {get; set;}
	
		protected override int[] GetTypeIds()
		{
			return new int[]{ CId.Hitpoints, CId.Damage };
		}

		protected override void Process(Entity item)
		{
			scoreItemHits.Dispatch(item);
			
			Hitpoints hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
			// The value before damage is kept for the objective amount and the event.
			int hitpointsStart = hitpoints.amount;
			
			Damage damage = item.GetComponent<Damage>(CId.Damage);
			// Example: 3 hitpoints with ordinary damage become 2, with destroying damage 0; an
			// item already at 0 stays at 0.
			hitpoints.amount = damage.destroy ? 0 : Math.Max (0, hitpoints.amount - 1);

            item.UpdateComponent(CId.Hitpoints);

            RegisterObjective registerObjective = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
            // Registers only what was actually lost, so 3→2 adds 1 and destroying 3 adds 3. +=
            // keeps any amount already pending.
            registerObjective.amount += hitpointsStart - hitpoints.amount;

            CheckKeyLock(item);

			if (hitpoints.amount <= 0)
			{
				// A replacement spawn is requested only for items worn down normally, not for
				// destroyed ones.
				Remove(item, !damage.destroy);
			}

			AddItemEvent(item, hitpoints, hitpointsStart);

			
			item.PreventComponent(CId.Damage);
			item.PreventComponent(CId.Bullet_Hit);
		
        	passiveSkillDataPer_Game.UpdateItemComponent(item, null);
        }


        /// <summary>
        /// Every lock cover whose lock color matches the key's ItemColor loses one lock hitpoint,
        /// floored at 0, and gets non-destroying Damage, which ResolveLockDamageSystem then
        /// resolves. A key item must carry an ItemColor.
        /// </summary>
        private void CheckKeyLock(Entity item)
        {
            
            if (item.HasComponent(CId.Key))
            {
                ItemColor tempItemColor = item.GetComponent<ItemColor>(CId.ItemColor);
                ItemColor lockColor;
                foreach (Entity lockItem in board.FindItemsWithComponent(LayerId.Covers, CId.Lock))
                {
                    lockColor = lockItem.GetComponent<ItemColor>(CId.Lock_Color);
                    if (lockColor.id == tempItemColor.id)
                    {
                        Damage lockDamage = lockItem.EnsureComponent<Damage>(CId.Damage);
						lockDamage.destroy = false;
                        Hitpoints lockHitpoints = lockItem.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
                        lockHitpoints.amount = Math.Max (0, lockHitpoints.amount - 1);
                    }
                }
            }
            
           
        }

        /// <summary>
        /// Charge is ensured for every removed item and scoring is skipped under PreventScoring.
        /// Items that are not dissolvable are only flagged here, not removed.
        /// </summary>
        private void Remove(Entity item, bool spawnItem)
        {

            item.EnsureComponent(CId.Charge);
            if (!item.HasComponent(CId.PreventScoring))
            {
                item.EnsureComponent<ToBeScored>(CId.ToBeScored);
            }

            if (item.HasComponent(CId.Dissolvable))
            {
                
                removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options(){ removeView = false, spawnItem = spawnItem });
                dissolveItem.Dispatch( item );
            }
        }
		
		/// <summary>
		/// Queues a HitpointsChanged event with start and end amounts, offset by the base delay. If
		/// a bullet hit the item, it also queues a Bullet_Hit event carrying the bullet's
		/// direction.
		/// </summary>
		private void AddItemEvent(Entity item, Hitpoints hitpoints,  int hitpointsStart)
		{
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
			
			ItemEvents.Event itemEvent = new ItemEvents.Event{ id = ItemEventId.HitpointsChanged };
			itemEvent.options[ "hitpointsStart" ] = hitpointsStart;
			itemEvent.options[ "hitpoints" ] = hitpoints.amount;

			itemEvent.AddBaseDelay(item);
			itemEvents.events.Add(itemEvent);
			
			if (item.HasComponent(CId.Bullet_Hit))
			{
				Bullet_Dissolve bullet = item.GetComponent<Bullet_Dissolve>(CId.Bullet_Hit);
				itemEvent = new ItemEvents.Event{ id = ItemEventId.Bullet_Hit };
				itemEvent.options[ "directions" ] = bullet.direction; 
				itemEvent.AddBaseDelay(item);
				itemEvents.events.Add(itemEvent);
			}
		}
	}
}
