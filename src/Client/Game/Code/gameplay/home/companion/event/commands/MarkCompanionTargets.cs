/*
 * Marks the cells the level's companion may not target, with rules chosen by level.companionType.
 * The default list from GetUntargetableIndicies adds a cell only when the companion's skill,
 * looked up in skillDic by companion.skillID, has selection above zero. The switch then edits or
 * replaces that list, and FadeOutUntouchableItems covers every remaining index with an
 * input-blocking tutorial entity.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class MarkCompanionTargets : Command
	{
		[Inject]
		public ILevel level { get; set; }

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
		[Inject]
		public ISkillDic skillDic { get; set; }

		/// <summary>
		/// Scanned per cell in this order, Items first.
		/// </summary>
		List<LayerId> _layers = new List<LayerId> { LayerId.Items, LayerId.Covers, LayerId.Fields };

		public MarkCompanionTargets()
		{
		}

		public override void Execute()
		{
			var untouchableIndicies = GetUntargetableIndicies();

			CompanionTypeId companionType = level.companionType;

			switch(companionType)
			{
				case CompanionTypeId.S_ActivateForceBomb:
				case CompanionTypeId.S_ActivateForceRowBullet:
					// Cells whose item has Hitpoints become targetable again, except under a
					// Converter cover or on a SpawnItem.
					RemoveHitpointsGems(untouchableIndicies);
					break;

				case CompanionTypeId.S_BombBoss:
				case CompanionTypeId.S_ReplaceQuestion:
				case CompanionTypeId.S_ActivateCannon_R:
				case CompanionTypeId.S_ReplaceChar:
				case CompanionTypeId.S_ReplacePumpkinBox:
					// These types rebuild the list without the skill.selection check, so
					// untargetable cells are marked even when selection is zero.
					untouchableIndicies = GetNormalUntargetableIndicies();
					break;

				case CompanionTypeId.S_ReplaceRoundBlueGem:

				case CompanionTypeId.S_ReplaceColumnBlueGem:
					RemoveKeyLock(untouchableIndicies);
					break;

				case CompanionTypeId.S_ActivateForceRocket:
				case CompanionTypeId.S_ActivateForceRocket_5:
				case CompanionTypeId.S_ActivateRocket:
					// Rocket types mark only cells where destruction stops and the field is not
					// empty, ignoring UntargetableByCompanion.
					untouchableIndicies.Clear();
					untouchableIndicies = GetStopDestroyingIndex();
					break;

				case CompanionTypeId.Snake_Up_Down:
				case CompanionTypeId.S_ActivateSuperBlackHole:
				case CompanionTypeId.Snake:
					// Eatable items are freed unless the cell stops destruction, is
					// cover-constrained or holds a SpawnItem.
					RemoveCoverdGems(untouchableIndicies);
					break;

				case CompanionTypeId.S_ReplaceCountDonwStoneBomb:
					// Cells with a switcher or pipe field, or a portal entrance or exit cover, are
					// added.
					Add_Pipe_Switcher_Portrait(untouchableIndicies);
					break;

				// No change
				case CompanionTypeId.S_ReplaceLine_RS:
				case CompanionTypeId.S_ReplaceStarDroid:
				case CompanionTypeId.S_ActivateDDBomb:
				case CompanionTypeId.S_Disslve_Green_Gem:
				case CompanionTypeId.S_Dissolve_Blue_Gem:
				case CompanionTypeId.S_Disslve_Red_Gem:
				case CompanionTypeId.S_Disslve_Yellow_Gem:
				case CompanionTypeId.S_Disslve_Lightblue_Gem:
				case CompanionTypeId.S_ColorLimiter:
					break;
					
				case CompanionTypeId.ColorChanger:
					// Cells holding an item of the companion's current color become untouchable as
					// well.
					AddItemOfColor(companion.currentColor, untouchableIndicies);
					break;

				case CompanionTypeId.ColorCollect:
					// Eatable and Question items are freed, under the same skip rules as
					// RemoveCoverdGems minus the SpawnItem check.
					RemoveCoverdGemsAndQuestion(untouchableIndicies);
					break;

				case CompanionTypeId.ColorLimiter:
					RemoveCoverdGems(untouchableIndicies);
					break;
			}
			FadeOutUntouchableItems(untouchableIndicies);
		}

		/// <summary>
		/// Collects every index where IsStopDestroying holds and the field is not empty.
		/// </summary>
		private List<int> GetStopDestroyingIndex()
		{
			List<int> result = new List<int>();
			for(var i = 0; i < board.count; i++)
			{
				if(itemHelper.IsStopDestroying(i) && !itemHelper.IsEmptyField(i))
				{
					result.Add(i);
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike GetNormalUntargetableIndicies, the invisible-item branch is an else-if, so it is
		/// reached only when the entity is not a visible UntargetableByCompanion one.
		/// </summary>
		private List<int> GetUntargetableIndicies()
		{
			int skillID = companion.skillID;
			ISkill skill = skillDic.getSkillByID(skillID);

			List<int> result = new List<int>();
			for(int i = 0; i < board.count; i++)
			{
				foreach(var layer in _layers)
				{
					var item = board.GetItemAt(layer, i);
					if(item.HasComponent(CId.UntargetableByCompanion) &&
					   !item.HasComponent(CId.Invisible))
					{
						// The break sits inside this check, so with selection 0 all three layers
						// are scanned and nothing is added: the default list comes back empty.
						if(skill.selection > 0)
						{
							result.Add(i);
							break;
						}
					}
					// special case for medal gems
					// since they are at items AND fields
					else if(layer == LayerId.Items && item.HasComponent(CId.Invisible))
					{
						var field = board.GetItemAt(LayerId.Fields, i);
						if(field != null && field.HasComponent(CId.ViewComponent))
						{
							if(skill.selection > 0)
							{
								result.Add(i);
								break;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same scan without the selection check; the first matching layer breaks the loop, so each
		/// index appears at most once.
		/// </summary>
		private List<int> GetNormalUntargetableIndicies()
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
		/// Ascending scan of the Items layer; listed indices are skipped and new ones lie behind
		/// the cursor, so none is duplicated.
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

		private void RemoveKeyLock(List<int> untouchableIndicies)
		{
		}

		/// <summary>
		/// A cell can qualify through both its field and its cover, or be listed already; the
		/// Contains checks keep each index once.
		/// </summary>
		private void Add_Pipe_Switcher_Portrait(List<int> untouchableIndicies)
		{
			for(int i = 0; i < board.count; i++)
			{
				var field = board.GetItemAt(LayerId.Fields, i);
				if(field.HasComponent(CId.Switcher) || field.HasComponent(CId.Pipe))
				{
					if(!untouchableIndicies.Contains(i))
					{
						untouchableIndicies.Add(i);
					}
				}
				var cover = board.GetItemAt(LayerId.Covers, i);
				if(cover.HasComponent(CId.PortalEntrance) || cover.HasComponent(CId.PortalExit))
				{
					if(!untouchableIndicies.Contains(i))
					{
						untouchableIndicies.Add(i);
					}
				}
			}
		}

		private void RemoveCoverdGems(List<int> untouchableIndicies)
		{
			// Backward iteration keeps removals from shifting entries not yet visited.
			for(int indiceIndex = untouchableIndicies.Count - 1; indiceIndex >= 0; indiceIndex--)
			{
				int indice = untouchableIndicies[indiceIndex];

				if(itemHelper.IsStopDestroying(indice) ||
					itemHelper.IsCoverConstrain(indice))
				{
					continue;
				}
				var item = board.GetItemAt(LayerId.Items, indice);
				if(item.HasComponent(CId.SpawnItem))
				{
					continue;
				}
				if(item.HasComponent(CId.Eatable))
				{
					untouchableIndicies.Remove(indice);
				}
				var cover = board.GetItemAt(LayerId.Covers, indice);
			}
		}

		private void RemoveCoverdGemsAndQuestion(List<int> untouchableIndicies)
		{
			for(int indiceIndex = untouchableIndicies.Count - 1; indiceIndex >= 0; indiceIndex--)
			{
				int indice = untouchableIndicies[indiceIndex];

				if(itemHelper.IsStopDestroying(indice) ||
					itemHelper.IsCoverConstrain(indice))
				{
					continue;
				}
				var item = board.GetItemAt(LayerId.Items, indice);
				// The Contains guards mean an item that is both Eatable and a Question is removed
				// only once.
				if(item.HasComponent(CId.Eatable) && untouchableIndicies.Contains(indice))
				{
					untouchableIndicies.Remove(indice);
				}

				var itemType = item.GetComponent<ItemType>(CId.ItemType);
				if(itemType != null && itemType.id == ItemTypeId.Question && untouchableIndicies.Contains(indice))
				{
					untouchableIndicies.Remove(indice);
				}

				var cover = board.GetItemAt(LayerId.Covers, indice);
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
				if(cover.HasComponent(CId.Converter))
				{
					continue;
				}
				if(item.HasComponent(CId.SpawnItem))
				{
					continue;
				}
				if(item.HasComponent(CId.Hitpoints))
				{
					untouchableIndicies.Remove(indice);
				}
			}
		}

		/// <summary>
		/// Each index is resolved via the BoardPosition of its Items entity. A tutorial slot
		/// holding CId.None is replaced with a fresh cached entity before InitTutorial, and
		/// InputBlocking keeps touches off the marked cell.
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
