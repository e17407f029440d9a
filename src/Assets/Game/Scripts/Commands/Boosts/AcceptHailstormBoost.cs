/*
 * Hailstorm boost: picks up to three board indices to hit and sends a rocket to each of them. It
 * first gathers high-priority targets from the level's color and item-type winning conditions that
 * are not yet met, plus lower-priority fallbacks. HitItems then shuffles these, tops them up with
 * low-priority and then random hitpoint items, and trims the list to the hit count. Each target is
 * hit on all layers and given a staggered rocket event. The same list and a skill-defined damage
 * are passed to the boss signal, and the companion is shown and put into its launch state.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class AcceptHailstormBoost : AcceptBoost
	{
		/// <summary>
		/// Number of targets per hailstorm, passed to HitItems as the cap.
		/// </summary>
		private const int HIT_COUNT = 3;

		// High priority targets are collected first and filled up with low priority targets
		private List<int> _hitableIndices = new List<int>();
		private List<int> _lowPriorityHitableIndices = new List<int>();

		[Inject]
		public IObjectives objectives { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public HitAllLayersSignal hitAllLayers { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal {get;set;}

		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal {get;set;}

		[Inject]
		public HitBossSignal hitBoss { get; set; }

		[Inject]
		public ISkillDic skillDic {get;set;}

		protected override BoostType boostType{ get{ return BoostType.Hailstorm; } }

		protected override bool ProcessBoost()
		{
			// The collectors only append, so both lists must start empty for each use.
			_hitableIndices.Clear();
			_lowPriorityHitableIndices.Clear();

			var objectiveColors = objectives.colors;
			var objectiveTypes = objectives.types;

			// Color targets are collected before type targets, so they sit earlier in the list
			// until HitItems shuffles it.
			if(objectiveColors.Count > 0) CollectIndicesForColorObjectives(objectiveColors);
			if(objectiveTypes.Count > 0) CollectIndicesForTypesObjectives(objectiveTypes);

			HitItems(HIT_COUNT);
			audioService.Play(AudioId.BoostKittyRockets,true);

			return true;
		}

		private void CollectIndicesForColorObjectives(IDictionary<ColorId, int> objectiveColors)
		{
			// Setup colored items lookup
			var coloredItemIndices = new Dictionary<ColorId, IList<int>>();
			// Only items on the Items layer that carry an ItemColor component are indexed by
			// color.
			for(var i = 0; i < board.count; i++)
			{
				var itemEntity = board.GetItemAt(LayerId.Items, i);
				if (itemEntity.HasComponent(CId.ItemColor))
				{
					var colorId = itemEntity.GetComponent<ItemColor>(CId.ItemColor).id;
					IList<int> indices;
					if (!coloredItemIndices.TryGetValue(colorId, out indices))
					{
						indices = new List<int>();
						coloredItemIndices[colorId] = indices;
					}
					indices.Add(i);
				}
			}

			// Add to _hitableIndices by going through winning conditions
			for(var conditionIndex = 0; conditionIndex < level.colorWinningConditions.Count; conditionIndex++)
			{
				var condition = level.colorWinningConditions[conditionIndex];

				for(var colorIndex = 0; colorIndex < condition.colors.Count; colorIndex++)
				{
					var colorId = condition.colors[colorIndex];
					IList<int> indices;
					if (coloredItemIndices.TryGetValue(colorId, out indices))
					{
						// Shuffled so that the first `count` entries are a random pick among the
						// items of that color.
						indices.Shuffle();

						// Example: condition.amount 20 and an objective value of 17 give missing
						// 3; with 5 items of that color, 3 indices are taken. If missing is zero
						// or negative, the loop does not run.
						var missing = condition.amount - objectiveColors[colorId];
						var count = Math.Min(indices.Count, missing);
						for(var i = 0; i < count; i++)
						{
							var index = indices[i];
							_hitableIndices.Add(index);
						}
					}
				}
			}
		}

		private void CollectIndicesForTypesObjectives(IDictionary<ItemTypeId, int> types)
		{
			foreach(var condition in level.typeWinningConditions)
			{
				var itemType = condition.Key;
				// The level requirement plus any extra the round adds for this item type;
				// remaining stays 0 when the objectives hold no entry for the type.
				var requiredAmount = condition.Value + round.GetExtraWinningCondition(itemType);
				var remaining = 0;
				types.TryGetValue(itemType, out remaining);

				// Example: requiredAmount 10 and remaining 7 allow up to 3 targets of this type.
				if(remaining < requiredAmount)
				{
					// Wheels are not hit directly; alternative targets are used instead.
					if(itemType == ItemTypeId.Wheel)
					{
						CollectAlternativeTargets();
					}
					else
					{
						var targetIndices = itemHelper.GetIndices(itemType);
						var isDroppable = itemHelper.IsDroppable(itemType);

						for (int i = 0, count = Math.Min(targetIndices.Count, requiredAmount - remaining); i < count; i++)
						{
							var index = targetIndices[i];
							if(isDroppable)
							{
								// For a droppable item, the cells in its column with a higher grid
								// Y are targeted instead of the item itself.
								CollectIndicesForDroppable(index);
							}
							else if(!_hitableIndices.Contains(index))
							{
								_hitableIndices.Add(index);
							}
						}
					}
				}
			}
		}

		private void CollectAlternativeTargets()
		{
			// set alternative hail storm target, if there is none use 2nd layer
			foreach (var index in board.allIndices)
			{
				var items = board.GetItemsAt(index);
				var hasAlternativeTarget = false;
				foreach (var item in items)
				{
					if (item.HasComponent(CId.AlternativeHailstormTarget))
					{
						_hitableIndices.Add (index);
						hasAlternativeTarget = true;
						break;
					}
				}

				if (!hasAlternativeTarget)
				{
					var dissolvable = items [1];
					if (dissolvable.HasComponent (CId.Dissolvable) && dissolvable.HasComponent (CId.ItemColor))
					{
						_lowPriorityHitableIndices.Add (index);
					}
				} 
			}
		}
	
		private void CollectIndicesForDroppable(int droppableIndex)
		{
			var gridX = board.GetGridX(droppableIndex);
			var gridY = board.GetGridY(droppableIndex);
			for (var otherY = gridY + 1; otherY < board.height; otherY++)
			{
				var otherIndex = board.GetIndex(gridX, otherY);
				var otherItem = board.GetItemAt(LayerId.Items, otherIndex);

				// Destructible blockers are high priority; any other item with hitpoints becomes a
				// low-priority target. Both checks skip duplicates.
				if(itemHelper.IsDestructableBlocker(otherIndex) && !_hitableIndices.Contains(otherIndex))
				{
					_hitableIndices.Add(otherIndex);
				}
				else if(otherItem != null && otherItem.HasComponent(CId.Hitpoints) && !_lowPriorityHitableIndices.Contains(otherIndex))
				{
					_lowPriorityHitableIndices.Add(otherIndex);
				}
			}
		}

		private void HitItems(int hitCount)
		{
			// Shuffled before filling and trimming, so which high-priority targets survive the cut
			// is random.
			_hitableIndices.Shuffle();

			// If there are too few targets add low priority items
			if (_hitableIndices.Count < hitCount)
			{
				_lowPriorityHitableIndices.Shuffle();
				// Example: 1 high-priority and 4 low-priority targets give 5 entries, which the
				// trim below cuts back to 3.
				_hitableIndices.AddRange(_lowPriorityHitableIndices);
			}

			// If there are still not enough use random items with hitpoints
			if (_hitableIndices.Count < hitCount)
			{
				var randomIndices = new List<int>();
				for(var i = 0; i < board.count; i++)
				{
					var itemEntity = board.GetItemAt(LayerId.Items, i);
					// Only indices not already chosen are added, but all of them are appended; the
					// trim below keeps the total at hitCount.
					if (itemEntity.HasComponent(CId.Hitpoints) && !_hitableIndices.Contains(i))
					{
						randomIndices.Add(i);
					}
				}
				randomIndices.Shuffle();
				_hitableIndices.AddRange(randomIndices);
			}

			// Remove those above hit count
			if(_hitableIndices.Count > hitCount)
			{
				_hitableIndices.RemoveRange(hitCount, _hitableIndices.Count - hitCount);
			}

			for(var i = 0; i < _hitableIndices.Count; i++)
			{
				var index = _hitableIndices[i];
				hitAllLayers.Dispatch(index, false);
				PlayAnimation(index, i);
			}

			int damage;
			// The boss damage comes from the skill dictionary entry with this id.
			var skill = skillDic.getSkillByID(102);
			damage = skill.bossDamage;

			// The boss signal gets the same trimmed target list that was just hit.
			hitBoss.Dispatch(_hitableIndices, damage, true);
			showCompanionAtPositionSignal.Dispatch(CharacterPosition.middle, 0f, null);
			setCompanionCharacterStateSignal.Dispatch(CharacterState.boost_launch, true);
			round.createPossibleMove = true;
		}

		private void PlayAnimation(int targetIndex, int count)
		{
			var targetPosition = (Vector3)board.GetScreenPos(targetIndex);
			var itemEvents = boost.item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			// Rockets are staggered by their order in the list: 0.5, 0.6 and 0.7 seconds for three
			// targets.
			var delay = 0.5f + count * 0.1f;
			var evt = new ItemEvents.Event { id = ItemEventId.Appear,  delay = delay};
			// The event is attached to the boost's own item entity, with each rocket's target
			// given as a screen position.
			evt.options.Add("targetPosition", targetPosition);
			evt.options.Add("type", ProjectileType.Rocket);
			itemEvents.events.Add(evt);
		}
	}
}
