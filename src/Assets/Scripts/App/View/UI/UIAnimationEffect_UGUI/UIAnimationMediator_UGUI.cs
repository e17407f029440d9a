/*
 * Builds the round-start item objects and applies their buffs on the board.
 * InitBoardFlyItemsSignal has the view create items for the given buff IDs and icons. The view
 * reports each created item through onInitItem together with its board entity. Depending on the
 * buff type, OnInitItem then stuns the boss, pre-damages the boss or places an item on that
 * entity's board position. Buff types without a case are ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Entitas;
using Alsanor.Strange.Mediators;
using UnityObject = UnityEngine.Object;

namespace Alsanor.Hex4 
{
    public class UIAnimationMediator_UGUI : Mediator<IUIAnimation_UGUI>
    {
		/// <summary>
		/// Percentage divisor for buff param_1 in BossDamageAtStart.
		/// </summary>
		private const int BASE = 100;

		[Inject] public IPassiveSkillDataPerRound passiveSkillData { get; set; }
        [Inject] public IBuffDic buffDic { get; set; }
		[Inject] public InitBoardFlyItemsSignal initBoardFlyItemsSignal { get; set; }
		[Inject] public MovesUpdatedSignal movesUpdated {get;set;}
		[Inject] public ILevelList levelList { get; set; }
		[Inject] public IGameConfig gameConfig { get; set; }
		[Inject] public ITutorialList tutorials { get; set; }

		public override void OnRegister()
		{
			initBoardFlyItemsSignal.AddListener(OnInitScoreAndObjectives);
			view.onInitItem += OnInitItem;
			base.OnRegister();
		}

		public override void OnRemove()
		{
			initBoardFlyItemsSignal.RemoveListener(OnInitScoreAndObjectives);
			view.onInitItem -= OnInitItem;
			base.OnRemove();
		}
        

		void OnInitScoreAndObjectives(List<int> itemIDs, List<string> itemIcons)
		{
			view.InitItems(itemIDs, itemIcons, buffDic, passiveSkillData._board);
		}

		public void OnInitItem(Entity entity, int buffID)
		{
			IBuff buff = buffDic.getBuffById(buffID);
			switch ((BuffTypeID)buff.buff_type)
			{
				case BuffTypeID.BOSS_STUNNED_AT_START:
					BossStunnedAtStart(passiveSkillData._board, passiveSkillData._boss, buff);
					break;
				case BuffTypeID.BOSS_DAMAGE_AT_START:
					BossDamageAtStart(passiveSkillData._board, passiveSkillData._boss, passiveSkillData._objective, buff);
					break;
				case BuffTypeID.INIT_BOMB:
					// Resets the current level's tutorial, places the item named in param_3 at the
					// entity's board index as if it came from level data, and then dispatches
					// prepareMove.
					ITutorial _tutorial = tutorials.GetTutorial(levelList.level.name);
					_tutorial.Reset();

					string itemName = buff.param_3;
					BoardPosition itemPosition = entity.GetComponent<BoardPosition>(CId.BoardPosition);
					passiveSkillData._initItemSignal.Dispatch(entity, itemName, itemPosition.index, new InitItemOptionsVO() { initFromLevelData = true });

					passiveSkillData._prepareMove.Dispatch();
					break;
			}
		}

		/// <summary>
		/// Acts only when the board has an item with a BossPivot and a current boss exists. The
		/// stun event carries 0 hitpoints and records param_2 as STUNNED_NUM.
		/// </summary>
		void BossStunnedAtStart(IBoard board, IBoss boss, IBuff buff)
		{
			Entity item_boss = board.FindFirstItemWithComponent(LayerId.Items, CId.BossPivot);
			if (item_boss != null && boss.currentBoss != null)
			{
				var e_I = AddItemEventDamage(boss, boss.currentBoss, item_boss, 0, 0);
				boss.isStunned = true;
				var dic_E = e_I.options;
				dic_E["STUNNED_NUM"] = buff.param_2;
			}
		}

		/// <summary>
		/// Marks the boss as stunned and appends a stunned HitpointsChanged event to the item's
		/// ItemEvents, creating that component if needed. The event is delayed relative to
		/// delayItem.
		/// </summary>
		private ItemEvents.Event AddItemEventDamage(IBoss boss, Entity item, Entity delayItem, int hitpoints, int hitpointsStart)
		{
			boss.isStunned = true;
			var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event e = new ItemEvents.Event() { id = ItemEventId.HitpointsChanged };
			e.options["hitpointsStart"] = hitpointsStart;
			e.options["hitpoints"] = hitpoints;
			e.options["stunned"] = true;
			e.AddBaseDelay(delayItem);
			itemEvents.events.Add(e);
			return e;
		}

		/// <summary>
		/// Same event as AddItemEventDamage, except it is not stunned and it leaves boss.isStunned
		/// untouched.
		/// </summary>
		private ItemEvents.Event AddBossDamageEvent(Entity item, Entity delayItem, int hitpoints, int hitpointsStart)
		{
			var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event e = new ItemEvents.Event() { id = ItemEventId.HitpointsChanged };
			e.options["hitpointsStart"] = hitpointsStart;
			e.options["hitpoints"] = hitpoints;
			e.options["stunned"] = false;
			e.AddBaseDelay(delayItem);
			itemEvents.events.Add(e);
			return e;
		}

		/// <summary>
		/// Requires a boss name on the level, a matching boss config, a board item with a BossPivot
		/// and a current boss. Only a Boss winning condition is handled. Example: 1000 hitpoints
		/// and param_1 30 give 300 added to the Boss objective, and an event from 1000 down to 700.
		/// Integer division truncates, so 999 hitpoints give 999*30/100 = 299.
		/// </summary>
		void BossDamageAtStart(IBoard board, IBoss bossEntity, IObjectives objectives, IBuff buff)
		{
			Entity item_boss = board.FindFirstItemWithComponent(LayerId.Items, CId.BossPivot);
			ILevel _levelData = levelList.level;
			if (!string.IsNullOrEmpty(_levelData.bossName))
			{
				BossData bossData = gameConfig.GetBoss(_levelData.bossName);
				if (bossData != null && item_boss != null && bossEntity.currentBoss != null)
				{
					// The keys are copied into a list before looping over the winning conditions.
					var descriptions = new List<ItemTypeId>(_levelData.typeWinningConditions.Keys);
					foreach (var i in descriptions)
					{
						switch (i)
						{
							case ItemTypeId.Boss:
								int hitpointsStart = bossData.hitpoints;
								int hitpoints = hitpointsStart * buff.param_1 / BASE;
								objectives.AddType(ItemTypeId.Boss, hitpoints);
								objectives.AddType(ItemTypeId.BossHit, 1);
								passiveSkillData._updateGameUi.Dispatch();
								AddBossDamageEvent(bossEntity.currentBoss, item_boss, hitpointsStart - hitpoints, hitpointsStart);
								break;

						}
					}
				}
			}
		}
    }
}
