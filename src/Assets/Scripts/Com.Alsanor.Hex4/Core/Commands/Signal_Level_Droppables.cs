/*
 * Takes droppable items off the board once they stand on an exit. Execute scans every board index
 * for a droppable whose stack holds an Exit item. For each one it registers one objective, marks
 * the item for scoring unless PreventScoring is present, and tallies any treasure box. It then
 * removes and dissolves the item, records it in exitingItems, plays its exit sound and fills the
 * position with a new empty item.
 */
using strange.extensions.command.impl;
using Alsanor.Hex4;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{

	public class HandleDroppable : Command
	{
		[Inject]
		public IList<Entity> exitingItems{get;set;}
		
		[Inject]
		public IBoard board {get;set;}

		[Inject]
		public RemoveAndScoreItemSignal removeAndScoreItem {get;set;}

		[Inject]
		public IAudioService audioService {get;set;}

		[Inject]
		public MoveItemToSignal moveItemTo { get; set; }

		[Inject]
		public IEntityCache entityCache { get; set; }

		[Inject]
		public IItemFactory itemFactory {get;set;}

		[Inject]
		public ISettings settings {get;set;}

		[Inject]
		public DissolveItemSignal dissolveItem {get;set;}

		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_game { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		public override void Execute()
		{
			for (int i = 0; i < board.allIndices.Count; i++)
			{
				Entity item = board.GetItemAt(LayerId.Items, i);
				if (item.HasComponent(CId.Droppable) && IsOnExit(i)) 
				{
					RegisterObjective component = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
					component.amount = 1;

					if (!item.HasComponent(CId.PreventScoring)) 
					{
						item.EnsureComponent<ToBeScored>(CId.ToBeScored);
					}

					if (item.HasComponent(CId.TreasrureBoxID))
					{
						int boxID = item.GetComponent<TreasureBox>(CId.TreasrureBoxID).boxID;
						int currentCountForThisBoxType = 0;
						// TryGetValue leaves 0 for an unseen box id, so the first box of an id
						// records 1.
						uiState.victoryView.treasureBoxIDs.TryGetValue(boxID, out currentCountForThisBoxType);
						uiState.victoryView.treasureBoxIDs[boxID] = currentCountForThisBoxType + 1;
						item.RemoveComponent(CId.TreasrureBoxID);
					}

					removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options() {
						removeView = false,
						spawnItem = false
					});
					dissolveItem.Dispatch(item);

					exitingItems.Add(item);
					
					PlaySound audioPlay = item.GetComponent<PlaySound>(CId.PlaySoundAtDroppableExit);
					audioService.Play(audioPlay.audioId, true);

					// The removal was told not to spawn an item, so an empty item entity is
					// created here to fill the position.
					Entity itemEntity = entityCache.CreateEntity();
					itemFactory.InitEmptyItem(itemEntity, i, LayerId.Items);
					
					passiveSkillDataPerRound_game.UpdateItemComponent(item, null);
				}
			}
		}

		/// <summary>
		/// True when any entity stacked at the index has an Exit component.
		/// </summary>
		bool IsOnExit(int index) 
		{
			bool isOnExit = false;
			IList<Entity> items = board.GetItemsAt(index);
			foreach (Entity item in items)
			{
				if (item.HasComponent(CId.Exit))
				{
					isOnExit = true;
					break;
				}
			}
			return isOnExit;
		}
	}
}
