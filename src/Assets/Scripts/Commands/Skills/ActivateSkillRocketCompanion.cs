/*
 * Runs the rocket companion skill: if the chosen cell passes CanPlaceSpecial, it creates a boost
 * entity, gathers target cells into a high-priority list and a low-priority list, cuts them to the
 * skill's hit count and fires one rocket per cell. Targets come first from unfinished color and
 * type objectives and from the columns of treasure boxes. RemoveStopDestroyingIndex then filters
 * both lists, and HitItems tops up the list from fallback pools when it is short. All collectors
 * share the two list fields, which ProcessBoost clears at the start of each activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ActivateSkillRocketCompanion : ActivateCompanion
	{
		/// <summary>
		/// High-priority target cells. Collectors append to it, and HitItems shuffles, tops up,
		/// trims and sorts it before hitting.
		/// </summary>
		List<int> _hitableIndices = new List<int>();
		/// <summary>
		/// Fallback targets, used only when the high-priority list holds fewer cells than the hit
		/// count.
		/// </summary>
		List<int> _lowPriorityHitableIndices = new List<int>();

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }

		[Inject]
		public IGamePhases gamePhases { get; set; }

		[Inject]
		public ILevel level { get; set; }
		[Inject]
		public IItemHelper itemHelper {get;set;}
		[Inject]
		public HitAllLayersSignal hitAllLayers{get;set;}
		[Inject]
		public ISkillDic skillDic {get;set;}
		[Inject]
		public HitBossSignal hitBoss{get;set;}
		[Inject]
		public IEntityCache cache{get;set;}

		/// <summary>
		/// A rejected cell does nothing. The boost entity must exist before ProcessBoost, because
		/// PlayAnimation attaches the rocket events to companion.item.
		/// </summary>
		public override void Execute()
		{
			if(CanPlaceSpecial (activatedIndex)) {
				skillType = CompanionTypeId.S_ActivateRocket;
				companion.item = cache.CreateEntity();
				itemFactory.InitBoostItem(companion.item);
				ActivatedCompanion ();
				ProcessBoost ();
				gamePhases.Enter (PhaseType.RenderBoostAnimation);
			}
		}

		/// <summary>
		/// Clearing both lists first keeps earlier targets out of this activation. Filtering runs
		/// after every collector so that all added cells are checked. The skill's param_1 is the
		/// number of rockets.
		/// </summary>
		protected void ProcessBoost()
		{
			_hitableIndices.Clear ();
			_lowPriorityHitableIndices.Clear ();
			var colorObjectives = objectives.colors;
			var typeObjectives = objectives.types;

			if (colorObjectives.Count > 0) {
				CollectIndicesForColorObjectives (colorObjectives);
			}
				
			if (typeObjectives.Count > 0){
				CollectIndicesForTypesObjectives(typeObjectives);
			}
			CollectTreasureDropingItem (); 
			RemoveStopDestroyingIndex();
			var skill = skillDic.getSkillByID (companion.skillID);
			var hitItemsCount = skill.param_1;
			HitItems (hitItemsCount);
			audioService.Play (AudioId.BoostKittyRockets, true);
		}
		/// <summary>
		/// Rebuilds both lists, keeping only cells that are not stop-destroying and whose item has
		/// no Wheel component. Order within each list is kept.
		/// </summary>
		void RemoveStopDestroyingIndex()
		{
			List<int> list = new List<int> ();
			List<int> listLowPriority = new List<int> ();
			int index = 0;
			for (int i = 0; _hitableIndices != null && i < _hitableIndices.Count; i++) {
				index = _hitableIndices [i];
				if (!itemHelper.IsStopDestroying (index)) {
					Entitas.Entity underEntity = board.GetItemAt (LayerId.Items, index);
					if (!underEntity.HasComponent (CId.Wheel)) {
						list.Add (index);
					}
				}
			}
			for (int i = 0; _lowPriorityHitableIndices != null && i < _lowPriorityHitableIndices.Count; i++) {
				index = _lowPriorityHitableIndices [i];
				if (!itemHelper.IsStopDestroying (index)) {
					Entitas.Entity underEntity = board.GetItemAt (LayerId.Items, index);
					if (!underEntity.HasComponent (CId.Wheel)) {
						listLowPriority.Add (index);
					}
				}
			}

			_hitableIndices = list;
			_lowPriorityHitableIndices = listLowPriority;
		}
		/// <summary>
		/// Returns every index whose item has a color and is not stop-destroying. HitItems uses it
		/// as its second fallback pool.
		/// </summary>
		List<int> CollectIndicesForColor()
		{
			List<int> possibleIndices = new List<int>();
			for (int i = 0; i < board.count; i++) {
				var entity = board.GetItemAt (LayerId.Items, i); 
				if (entity.HasComponent (CId.ItemColor) && !itemHelper.IsStopDestroying(i)) {
					possibleIndices.Add (i);
				}
			}
			return possibleIndices;
		}

		/// <summary>
		/// Groups colored, destroyable cells by color. Then, for each color named in a level color
		/// condition, it takes a random subset sized by what is still missing.
		/// </summary>
		void CollectIndicesForColorObjectives(IDictionary<ColorId, int> objectiveColors)
		{
			Dictionary<ColorId, IList<int>> mapping = new Dictionary<ColorId, IList<int>>();

			for (var index = 0; index < board.count; index++) {
				var entity = board.GetItemAt (LayerId.Items, index);
				if (entity.HasComponent (CId.ItemColor) && !itemHelper.IsStopDestroying(index)) {
					ColorId colorIdItem = entity.GetComponent<ItemColor> (CId.ItemColor).id;
					IList<int> colorIndices;

					if (!mapping.TryGetValue(colorIdItem, out colorIndices))
					{
						IList<int> newColorIndices = new List<int>();
						mapping[colorIdItem] = newColorIndices;
						colorIndices = newColorIndices;
					}

					colorIndices.Add(index);
				} 
			}
			for (int i = 0, n = level.colorWinningConditions.Count; i < n; i++)
			{
				var condition = level.colorWinningConditions[i];
				for (int j = 0, m = condition.colors.Count; j < m; j++)
				{
					var colorId = condition.colors[j];
					IList<int> colorIndices;
					if (mapping.TryGetValue(colorId, out colorIndices)) {
						colorIndices.Shuffle ();

						// With a condition amount of 10 and 7 already collected, up to 3 cells are
						// taken. A zero or negative need adds none, because the loop bound is the
						// smaller of the two values.
						var colorMax = condition.amount - objectiveColors [colorId];
						for (int k = 0, l = Math.Min (colorIndices.Count, colorMax); k < l; k++) {
							var index = colorIndices[k];
							_hitableIndices.Add(index);
						}
					}
				}
			}
		}
		void CollectTreasureDropingItem()
		{
			IList<int> indices = board.FindItemIndicesWithComponent (LayerId.Items, CId.TreasrureBoxID);
			for (int i = 0; i < indices.Count; i++) {
				CollectIndicesForDroppable (indices[i]);
			}
		}
		void CollectIndicesForTypesObjectives(IDictionary<ItemTypeId, int> types)
		{
			// The target is the level's amount plus the round's extra requirement. A type missing
			// from the collected counts starts at 0.
			foreach (var pair in level.typeWinningConditions)
			{
				var typeId = pair.Key;
				var targetAmount = pair.Value + round.GetExtraWinningCondition(typeId);
				var current = 0;
				types.TryGetValue(typeId, out current);

				if (current < targetAmount)
				{
					// Wheel objectives are not hit directly; cells marked as alternative targets
					// are collected instead.
					if (typeId == ItemTypeId.Wheel)
					{
						CollectAlternativeTargets();
					}
					else
					{
						List<int> indices = itemHelper.GetIndices (typeId);
						bool isDroppable = itemHelper.IsDroppable (typeId);
						for (int i=0, n = Math.Min(indices.Count, targetAmount - current); i<n; i++) {
							var index = indices[i];
							// A protected target cannot be hit, so every key item on the board is
							// queued instead, without duplicates.
							if(itemHelper.IsStopDestroying(index)) {
								List<int> keyIndices = board.FindItemIndicesWithComponent (LayerId.Items, CId.Key);
								for(int j=0; j<keyIndices.Count; j++) {
									if(!_hitableIndices.Contains (keyIndices[j])) {
										_hitableIndices.Add (keyIndices[j]);
									}
								}
							} else {
								// For droppable types the cells in their column are collected, not
								// the item itself.
								if (isDroppable) {
									CollectIndicesForDroppable (index);
								}else if (!_hitableIndices.Contains (index)) {
									_hitableIndices.Add (index);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// A cell with any entity marked as an alternative target goes to the high-priority list.
		/// Otherwise, if the entity at position 1 of the cell's stack is dissolvable and colored,
		/// the cell becomes low-priority. Stop-destroying cells are skipped in both cases.
		/// </summary>
		void CollectAlternativeTargets()
		{
			foreach (var index in board.allIndices)
			{
				var entities = board.GetItemsAt(index);
				bool found = false;
				foreach (var entity in entities)
				{
					if (entity.HasComponent(CId.AlternativeHailstormTarget) && !itemHelper.IsStopDestroying(index)) {
						_hitableIndices.Add(index);
						found = true;
						break;
					}
				}
				if (!found)
				{
					var lastEntity = entities[1];
					if (lastEntity.HasComponent(CId.Dissolvable) && lastEntity.HasComponent(CId.ItemColor) && !itemHelper.IsStopDestroying(index))
					{
						_lowPriorityHitableIndices.Add(index);
					}
				}
			}
		}
		/// <summary>
		/// Walks the droppable's column from the next row up to the board height. Destructible
		/// blockers become high-priority targets, and other items with hitpoints that are not
		/// CanExploding become low-priority, each without duplicates or stop-destroying cells.
		/// </summary>
		private void CollectIndicesForDroppable(int droppableIndex)
		{
			int gridX = board.GetGridX (droppableIndex);
			int gridY = board.GetGridY (droppableIndex);
			for (int i = gridY + 1; i < board.height; i++) {
				int cellIndex = board.GetIndex (gridX, i);
				Entitas.Entity entity = board.GetItemAt (LayerId.Items, cellIndex);
				if (itemHelper.IsDestructableBlocker (cellIndex) && !_hitableIndices.Contains (cellIndex) && !itemHelper.IsStopDestroying (cellIndex)) {
					_hitableIndices.Add (cellIndex);
				} else {
					if(entity != null 
						&& entity.HasComponent(CId.Hitpoints) 
						&& !_lowPriorityHitableIndices.Contains(cellIndex) 
						&& !entity.HasComponent(CId.CanExploding)
						&& !itemHelper.IsStopDestroying(cellIndex)) {
						_lowPriorityHitableIndices.Add(cellIndex);
					}
				}
			}
		}

		/// <summary>
		/// Fills the list in tiers until it reaches hitCount: shuffled high-priority cells, then
		/// shuffled low-priority cells, then colored cells not yet chosen, then any remaining cell
		/// with hitpoints. With hitCount 5 and 3 high-priority cells, the low-priority cells are
		/// appended; if that makes 7, the last 2 are dropped.
		/// </summary>
		private void HitItems(int hitCount)
		{
			_hitableIndices.Shuffle ();
			if(_hitableIndices.Count < hitCount){ 
				_lowPriorityHitableIndices.Shuffle ();
				_hitableIndices.AddRange(_lowPriorityHitableIndices);
			}
			if (_hitableIndices.Count < hitCount) {
				List<int> possibleColorrIndices = CollectIndicesForColor ();
				possibleColorrIndices.Shuffle ();
				_hitableIndices.AddRange(possibleColorrIndices.Where(idx => !_hitableIndices.Contains(idx)).ToList());
			}
			if(_hitableIndices.Count < hitCount) {
				List<int> possibleRandomIndex = new List<int> ();
				for (int i = 0; i < board.count; i++) {
					var field = board.GetItemAt (LayerId.Items, i);
					if (field.HasComponent (CId.Hitpoints)
						&& !_hitableIndices.Contains (i)
						&& !itemHelper.IsStopDestroying (i)
					) {
						possibleRandomIndex.Add (i);
					}
				}
				possibleRandomIndex.Shuffle ();
				_hitableIndices.AddRange (possibleRandomIndex);
			}
			if (_hitableIndices.Count > hitCount) {
				_hitableIndices.RemoveRange (hitCount, _hitableIndices.Count - hitCount);
			}
			// Sorting fixes the launch order, since position i sets each rocket's delay.
			_hitableIndices.Sort ();
			for (int i = 0; i < _hitableIndices.Count; i++) {
				int targetIndex = _hitableIndices[i];
				hitAllLayers.Dispatch(targetIndex, false);
				PlayAnimation (targetIndex, i);
			}
			var skill = skillDic.getSkillByID (companion.skillID);
			hitBoss.Dispatch (_hitableIndices, skill.bossDamage, true);
		}
		/// <summary>
		/// Pushes back an item's existing Activated event. It does nothing if the item has no
		/// events or no such event.
		/// </summary>
		void DelayActivate(Entitas.Entity item, float delayTime)
		{
			ItemEvents itemEvents = item.GetComponent<ItemEvents> (CId.ItemEvents);
			if (itemEvents != null) {
				ItemEvents.Event activatedEvent = itemEvents.GetEventByID (ItemEventId.Activated);
				if (activatedEvent != null) {
					activatedEvent.delay = delayTime;
				}
			}
		}

		/// <summary>
		/// Queues a rocket Appear event on the boost entity and a Hit event on the target. For
		/// count 3 the rocket appears at 0.5 + 3 × 0.16 = 0.98 s and the hit lands at 2.58 s. An
		/// already activated target has its Activated event delayed instead.
		/// </summary>
		private void PlayAnimation(int targetIndex, int count)
		{
			Vector3 popPosition = board.GetScreenPos (targetIndex);
			ItemEvents itemEvents = companion.item.EnsureComponent<ItemEvents> (CId.ItemEvents);
			var popEvent = new ItemEvents.Event { id = ItemEventId.Appear , delay = 0.5f + (count * 0.16f)};
			popEvent.options.Add("targetPosition",popPosition);
			popEvent.options.Add("type",ProjectileType.Rocket);
			popEvent.options.Add("targetDepth",targetIndex);
			itemEvents.events.Add (popEvent);
			var underEntity = board.GetItemAt (LayerId.Items, targetIndex);
			var delayTime = 0.5f + (count * 0.16f) + 1.6f;
			if(underEntity.HasComponent(CId.Activated)) {
				DelayActivate(underEntity, delayTime);
			}else {
				itemEvents = underEntity.EnsureComponent<ItemEvents> (CId.ItemEvents);
				var hitEvent = new ItemEvents.Event { id = ItemEventId.Hit, delay = delayTime };
				itemEvents.events.Add (hitEvent);
			}
		}
		/// <summary>
		/// Rejects stop-destroying cells. Skills with selection above zero need a cell with a
		/// colored, non-climbing entity and no swap-blocking entity. Other skills only need a cell
		/// that is not blocking or glued.
		/// </summary>
		protected virtual bool CanPlaceSpecial(int index)
		{
			int skillId = companion.skillID;
			var skill = skillDic.getSkillByID(skillId);
			if(itemHelper.IsStopDestroying(index)){
				return false;
			}
			if (skill.selection > 0) {
				var entities = board.GetItemsAt(index);
				bool containsNoBlocking = false;
				bool containsColor = false;
				foreach (var e in entities)
				{
					containsNoBlocking |= e.HasComponent(CId.SwapBlocking);
					containsColor |= (e.HasComponent(CId.ItemColor) && !e.HasComponent(CId.Climbing));
				}
				return !containsNoBlocking && containsColor;
			}
			if(itemHelper.IsBlockingOrGlue (index)) {
				return false;
			}
			return true;
		}
	}
}
