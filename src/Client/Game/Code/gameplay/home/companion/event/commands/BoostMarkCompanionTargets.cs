/*
 * Marks the cells a boost's companion may not target by covering them with input-blocking
 * tutorial-layer entities. Execute builds a default list of indices whose Items, Covers or Fields
 * entity is UntargetableByCompanion and visible, or whose invisible item sits on a field with a
 * ViewComponent. The boost type then adds or drops indices, and FadeOutUntouchableItems places an
 * overlay on every index left. ResetCompanionTargets later fades these overlays and removes their
 * InputBlocking.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class BoostMarkCompanionTargets : Command
	{
		[Inject]
		public BoostType boostType { get; set; }
		[Inject]
		public ICompanion companion { get; set; }
		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public IItemHelper itemHelper { get; set; }
		[Inject]
		public IItemFactory itemFactory { get; set; }
		[Inject]
		public IEntityCache repo { get; set; }

		/// <summary>
		/// Scanned in this order, so at every cell the Items layer is checked before Covers and
		/// Fields.
		/// </summary>
		List<LayerId> _layers = new List<LayerId> { LayerId.Items, LayerId.Covers, LayerId.Fields };

		public BoostMarkCompanionTargets()
		{
		}

		public override void Execute()
		{
			// Built before the switch because most branches edit this list in place; boost types
			// not listed below keep it as built.
			var untouchableIndicies = GetUntargetableIndicies();

			switch(boostType)
			{
				// add some
				case BoostType.ColorChanger:
					// Cells holding an item of the companion's current color also become
					// untouchable.
					AddItemOfColor(companion.currentColor, untouchableIndicies);
					break;


				// remove some
				case BoostType.ColorCollect:
				// Frees cells where a targetable, visible gem lies under an untargetable cover.
				case BoostType.ColorLimiter:
					RemoveCoverdGems(untouchableIndicies);
					break;
				
				case BoostType.S_ActivateForceRowBullet:
				case BoostType.S_ActivateForceBomb:
					// Cells whose item has Hitpoints become targetable again.
					RemoveHitpointsGems(untouchableIndicies);
					break;

				case BoostType.TileClear:
					// TileClear discards the default list for one where an invisible item over a
					// visible field blocks only when that field lacks Hitpoints.
					untouchableIndicies = GetTileClearUntargetableIndicies();
					RemoveHitpointsGemsAddBoss(untouchableIndicies);
					break;
			}
			FadeOutUntouchableItems(untouchableIndicies);
		}

		/// <summary>
		/// Worked case: an invisible medal item over a visible field with Hitpoints is not added,
		/// and the break then skips the Covers and Fields checks, so an untargetable cover at that
		/// cell does not add it either.
		/// </summary>
		private List<int> GetTileClearUntargetableIndicies()
		{
			var result = new List<int>();
			for(int i = 0; i < board.count; i++)
			{
				foreach(var layer in _layers)
				{
					var item = board.GetItemAt(layer, i);
					if(item.HasComponent(CId.UntargetableByCompanion) &&
					   !item.HasComponent(CId.Invisible))
					{
						result.Add(i);
						break;
					}
					// special case for medal gems
					// since they are at items AND fields
					if(layer == LayerId.Items && item.HasComponent(CId.Invisible))
					{
						var field = board.GetItemAt(LayerId.Fields, i);
						if(field != null && field.HasComponent(CId.ViewComponent))
						{
							if(!field.HasComponent(CId.Hitpoints))
							{
								result.Add(i);
							}
							break;
						}
					}
				}
			}
			return result;
		}

		private List<int> GetUntargetableIndicies()
		{
			List<int> result = new List<int>();
			for(int i = 0; i < board.count; i++)
			{
				foreach(var layer in _layers)
				{
					var item = board.GetItemAt(layer, i);
					if(item.HasComponent(CId.UntargetableByCompanion) &&
					   !item.HasComponent(CId.Invisible))
					{
						result.Add(i);
						break;
					}
					// special case for medal gems
					// since they are at items AND fields
					if(layer == LayerId.Items && item.HasComponent(CId.Invisible))
					{
						var field = board.GetItemAt(LayerId.Fields, i);
						if(field != null && field.HasComponent(CId.ViewComponent))
						{
							result.Add(i);
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the Items layer in ascending order, comparing each item's color with
		/// companion.currentColor; listed indices are skipped, so none is added twice.
		/// </summary>
		private void AddItemOfColor(ColorId color, List<int> untouchableIndicies)
		{
			for(var i = 0; i < board.count; i++)
			{
				var item = board.GetItemAt(LayerId.Items, i);
				if(untouchableIndicies.Contains(i))
				{
					continue; // one per indice is enough
				}

				if(item.HasComponent(CId.ItemColor))
				{
					var itemColor = item.GetComponent<ItemColor>(CId.ItemColor).id;
					if(itemColor == companion.currentColor)
					{
						untouchableIndicies.Add(i);
					}
				}
			}
		}

		private void RemoveCoverdGems(List<int> untouchableIndicies)
		{
			// Iterates backwards so a removal does not shift entries still to be visited; cells
			// where IsStopDestroying holds stay untouchable.
			for(int indiceIndex = untouchableIndicies.Count - 1; indiceIndex >= 0; indiceIndex--)
			{
				int indice = untouchableIndicies[indiceIndex];

				if(itemHelper.IsStopDestroying(indice))
				{
					continue;
				}
				var item = board.GetItemAt(LayerId.Items, indice);
				var cover = board.GetItemAt(LayerId.Covers, indice);
				if(!item.HasComponent(CId.UntargetableByCompanion) &&
				   cover.HasComponent(CId.UntargetableByCompanion) &&
				   !item.HasComponent(CId.Invisible))
				{
					untouchableIndicies.Remove(indice);
				}
			}
		}

		/// <summary>
		/// A Hitpoints item or a Boss is dropped, then Question and Stone items are appended, so a
		/// Stone with Hitpoints at index 7 is removed and added back. Appended entries lie past the
		/// backward cursor and are not revisited.
		/// </summary>
		void RemoveHitpointsGemsAddBoss(List<int> untouchableIndicies)
		{
			List<ItemTypeId> specialTypes = new List<ItemTypeId> { ItemTypeId.Question, ItemTypeId.Stone };

			for(int indiceIndex = untouchableIndicies.Count - 1; indiceIndex >= 0; indiceIndex--)
			{
				int indice = untouchableIndicies[indiceIndex];
				if(itemHelper.IsStopDestroying(indice) || itemHelper.IsStopDestroying(indice))
				{
					continue;
				}
				var item = board.GetItemAt(LayerId.Items, indice);
				if(item.HasComponent(CId.Hitpoints))
				{
					untouchableIndicies.Remove(indice);
				}

				var itemType = item.GetComponent<ItemType>(CId.ItemType);
				if(itemType != null && itemType.id == ItemTypeId.Boss)
				{
					untouchableIndicies.Remove(indice);
				}

				if(itemType != null && specialTypes.Contains(itemType.id))
				{
					untouchableIndicies.Add(indice);
				}
			}
		}

		private void RemoveHitpointsGems(List<int> untouchableIndicies)
		{
			for(int indiceIndex = untouchableIndicies.Count - 1; indiceIndex >= 0; indiceIndex--)
			{
				int indice = untouchableIndicies[indiceIndex];

				if(itemHelper.IsStopDestroying(indice))
				{
					continue;
				}
				var item = board.GetItemAt(LayerId.Items, indice);
				var cover = board.GetItemAt(LayerId.Covers, indice);
				if(item.HasComponent(CId.Hitpoints))
				{
					untouchableIndicies.Remove(indice);
				}
			}
		}

		/// <summary>
		/// Each index is resolved through the BoardPosition of its Items entity. A tutorial slot
		/// holding CId.None is replaced by a new cached entity before InitTutorial, and
		/// InputBlocking keeps touches off the cell.
		/// </summary>
		private void FadeOutUntouchableItems(List<int> untouchableIndicies)
		{
			// Set the untargetable items to inactive specular
			for(int i = 0; i < untouchableIndicies.Count; i++)
			{
				var item = board.GetItemAt(LayerId.Items, untouchableIndicies[i]);
				int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
				var tutorial = board.GetItemAt(LayerId.Tutorial, index);
				if(tutorial.HasComponent(CId.None))
				{
					tutorial = repo.CreateEntity();
					board.SetItemAt(LayerId.Tutorial, tutorial, index, false);
				}
				itemFactory.InitTutorial(tutorial, "O", index);
				tutorial.EnsureComponent(CId.InputBlocking);
			}
		}
	}
}
