/*
 * Tops up climbers on the board to the level's ensured count. Execute reads the limit, counts
 * items with Climbing minus those carrying FriendlyClimberBomb, and fills the shortfall at
 * randomly chosen free climber-spawn positions. Each chosen item entity is cleared through
 * DestroyItemStack, reinitialised as a climber with a random colour and given an Appear event. The
 * spawned positions are then dispatched to checkClimberColors.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using System;
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{

	public class HandleSpawnClimber : Command
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public IRound round {get;set;}

		[Inject]
		public CheckClimberColorsSignal checkClimberColors {get;set;}

		[Inject]
		public IObjectives objectives {get;set;}

		[Inject]
		public IActivityConfig activityConfig{get;set;}

		[Inject]
		public IUIState uiState {get;set;}

		public override void Execute()
		{
			int climberLimit = 0;
			// TryGetValue leaves 0 when the level has no climber entry, so the command returns
			// below.
			level.ensureItems.TryGetValue(ItemTypeId.Climber, out climberLimit);
			if (climberLimit < 1)
			{
				return;
			}
			//how many (climer) items already have to spawn from spawning fields
			int hittableClimberCount = board.FindItemIndicesWithComponent(LayerId.Items, CId.Climbing).Count;
			foreach (int index in board.FindItemIndicesWithComponent(LayerId.Items, CId.Climbing))
			{
				Entity climber = board.GetItemAt(LayerId.Items, index);
				if (climber != null && climber.GetComponent(CId.FriendlyClimberBomb) != null)
				{
					hittableClimberCount--;
				}
			}

			if (hittableClimberCount >= climberLimit)
			{
				return;
			}

			IList<int> spawnableClimberIndices = GetFreeSpawnFieldIndices();
			//no free spawn points - do nothing
			if (spawnableClimberIndices.Count == 0)
			{
				return;
			}

			List<int> climbers = new List<int>();
			//spawn missing climbers up to limit
			for (int i = 0; i < climberLimit - hittableClimberCount; i++)
			{
				// Removing the pick keeps two climbers from landing on one position.
				int climberIndex = spawnableClimberIndices.Random();
				spawnableClimberIndices.Remove(climberIndex);
				climbers.Add(climberIndex);

				// The same entity is fetched before its stack is destroyed and is then
				// reinitialised in place as the climber.
				Entity climber = board.GetItemAt(LayerId.Items, climberIndex);

				ColorId colorId = round.GetRandomColor(false);
				DestroyItemStack(climberIndex);
				itemFactory.InitClimber(climber, climberIndex, colorId); 
				ItemEvents events = climber.EnsureComponent<ItemEvents>(CId.ItemEvents);
				ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Appear };
				events.events.Add(evt); 

				if (spawnableClimberIndices.Count == 0)
				{
					break;	//no more spawn points available
				}
			}

			checkClimberColors.Dispatch(climbers);
		}
		
		/// <summary>
		/// Only items with Hitpoints are credited. Their hit points drop to 0, and the old amount
		/// is registered as an objective and added to the type's objectives. It also goes to event
		/// currency when the type matches the shop's currency, and one is added for the item's
		/// colour.
		/// </summary>
		private void DestroyItemStack(int index)
		{
			Entity itemOnClimberPoint = board.GetItemAt(LayerId.Items, index);
			if (itemOnClimberPoint.HasComponent(CId.Hitpoints))
			{
				var hp = itemOnClimberPoint.EnsureComponent<Hitpoints>(CId.Hitpoints);
				int hpAmount = hp.amount;
				hp.amount = 0;
				var registerObjective = itemOnClimberPoint.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
				registerObjective.amount = hpAmount;

				var itemType = itemOnClimberPoint.GetComponent<ItemType>(CId.ItemType);
				if (itemType != null)
				{
					objectives.AddType(itemType.id, registerObjective.amount);
				}

				if (activityConfig != null && itemType != null && activityConfig.eventShopEventID > 0 && activityConfig.eventShopCurrencyType == itemType.id)
				{
					int currencyAmount = registerObjective.amount <= 0 ? 0 : registerObjective.amount;
					uiState.victoryView.eventCurreyCount += currencyAmount;
				}

				if (itemOnClimberPoint.HasComponent(CId.ItemColor))
				{
					ItemColor colorItem = itemOnClimberPoint.GetComponent<ItemColor>(CId.ItemColor);
					objectives.AddColor(colorItem.id, 1);
				}
			}
		}

		/// <summary>
		/// Positions with ClimberSpawning on the Covers layer, minus those whose item is a climber,
		/// a hittable boss or a hittable treasure box.
		/// </summary>
		IList<int> GetFreeSpawnFieldIndices()
		{
			//first rule: get climbering points
			List<int> climberingIndices = board.FindItemIndicesWithComponent(LayerId.Covers, CId.ClimberSpawning);
			
			//second rule: remove climbing indices that have active climbers at it
			List<int> freeSpawnableIndices = new List<int>();
			foreach (int index in climberingIndices)
			{
				Entity field = board.GetItemAt(LayerId.Items, index);
				if (!field.HasComponent(CId.Climbing) && !field.HasComponent(CId.HittableBoss) && !field.HasComponent(CId.HittableTreasureBox))
				{
					freeSpawnableIndices.Add(index);
				}
			}
			return freeSpawnableIndices;
		}
	}
}
