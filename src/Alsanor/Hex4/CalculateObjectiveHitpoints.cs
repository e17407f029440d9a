/*
 * Adds up the hitpoints of every item on the board whose item type appears in the level's type
 * winning conditions. The total is returned through the injected ReturnValue.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
	public class CalculateObjectiveHitpoints : Command
	{
		[Inject]
		public ReturnValue<int> amount { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		public override void Execute()
		{
			int objectiveHitpoints = 0;
			for (int i = 0, indexCount = board.allIndices.Count; i < indexCount; i++)
			{
				int index = board.allIndices[i];
				IList<Entity> itemsAt = board.GetItemsAt(index);
				for (int j = 0, itemCount = itemsAt.Count; j < itemCount; j++)
				{
					Entity item = itemsAt[j];
					// Items missing either an ItemType or a Hitpoints component are skipped.
					// Colour winning conditions are not counted here.
					if (item.HasComponent(CId.ItemType) && item.HasComponent(CId.Hitpoints))
					{
						var itemType = item.GetComponent<ItemType>(CId.ItemType);
						var hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);

						if (level.typeWinningConditions.ContainsKey(itemType.id))
						{
							objectiveHitpoints += hitpoints.amount;
						}
					}
				}
			}

			amount.value = objectiveHitpoints;
		}
	}
}
