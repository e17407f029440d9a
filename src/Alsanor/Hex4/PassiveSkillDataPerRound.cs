/*
 * Applies the passive skills whose buff ids are in passiveSkillID at fixed points of a round:
 * extra moves, a bomb placed on the board, score bonuses, companion skill charge and boss damage.
 * Each public hook walks the id list and looks each id up in the injected buff dictionary. It
 * casts the buff's buff_type to BuffTypeID and acts only on the types that hook handles, skipping
 * the rest. Buff params are read either as percentages over BASE or 100, or as plain counts. The
 * getter exposes the list itself so callers can fill it; Clear empties it and resets the bonus
 * item.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Passive skill data per round.
	/// </summary>
	public class PassiveSkillDataPerRound : IPassiveSkillDataPerRound
	{
		private const int BASE = 100;

		[Inject]
		public IBuffDic buffDic{ get; set;}

		[Inject]
		public IUser user {get; set;}

		[Inject]
		public IGameConfig gameConfig{get;set;}

		[Inject]
		public ILevelList levelList{get;set;}

		[Inject]
		public ICustomLevelDic customLevelDic { get; set; }

		[Inject]
		public ISkillDic skillDic { get; set; }

		private List<int> _passiveSkillID = new List<int>();

		public List<int> passiveSkillID
		{
			get
			{
				return _passiveSkillID;
			}
		}

		public Custem_Level_Item bonusItem
		{ 
			set; 
			get; 
		}

		public bool isGoldBonus { get; set; }
		public bool firstLuckyBonus { get; set; }

		public IBoard _board { get; set; }
		public InitItemSignal _initItemSignal { get; set; }
		public UpdateGameUISignal _updateGameUi { get; set; }
		public PrepareMoveSignal _prepareMove { get; set; }
		public IRound _round{ get; set; }
		public ICompanion _companion { get; set; }
		public IObjectives _objective { get; set; }
		public IBoss _boss { get; set; }

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
			bonusItem = null;
			passiveSkillID.Clear();
		}

		/// <summary>
		/// An ADD_MOVE buff raises maxMoves. Every id must resolve to a buff, because a null buff
		/// throws at buff_type; the other hooks share this rule.
		/// </summary>
		public void InitRound( IRound round)
		{
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = buffDic.getBuffById(id);
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.ADD_MOVE:
						{
							AddMoves(round,buff);
							break;
						}
				}
			}
		}

		private void AddMoves(IRound round, IBuff buff)
		{
			// A non-positive param is ignored. Several ADD_MOVE buffs stack: params 3 and 2 add 5
			// moves.
			if (buff.param_1 > 0)
			{
				round.maxMoves = round.maxMoves + buff.param_1;
			}
		}

		public void InitBaord (IBoard board,InitItemSignal initItem)
		{
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = buffDic.getBuffById(id);
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.INIT_BOMB:
						{
							InitBomb(board,initItem,buff);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Asks the board for one random entity on the Items layer and dispatches the init signal
		/// with the match type from param_3. The dispatch is marked as coming from level data and
		/// passes the dictionary key along.
		/// </summary>
		private void InitBomb(IBoard board, InitItemSignal initItem,IBuff buff)
		{
			Dictionary<int,Entity> items = board.FindRandomItemWithComponent (LayerId.Items, 1);
			foreach(int key in items.Keys)
			{
				string matchType = buff.param_3;
				
				Entity item = items[key];

				initItem.Dispatch(item, matchType,key, new InitItemOptionsVO()
                { 
                    initFromLevelData = true
                });
			}
		}

		/// <summary>
		/// Each ADD_SCORE buff reads the already raised amount, so bonuses compound, and integer
		/// division truncates. Example: 200 with two 10 buffs becomes 220, then 242. 15 with a 10
		/// buff becomes 15 + 150/100 = 16.
		/// </summary>
		public void AddScore(IScore score)
		{
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = buffDic.getBuffById(id);
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.ADD_SCORE:
					{
						if (score.amount > 0)
						{
							int addScore = score.amount;
							score.amount = score.amount + addScore * buff.param_1 / BASE;
						}
						break;
					}
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Unlike AddScore, every bonus is taken from the original value, so bonuses add up instead
		/// of compounding. Example: 200 with two 10 buffs gives 240.
		/// </summary>
		public int GetRTScore(int oldValue)
		{
			int score = oldValue;
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = buffDic.getBuffById(id);
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.ADD_SCORE:
					{
						if (oldValue > 0)
						{
							score = score + oldValue * buff.param_1 / BASE;
						}
						break;
					}
					default:
						break;
				}
			}

			return score;
		}

		/// <summary>
		/// Both charge types pre-charge param_1 percent of requiredCharge unless the companion is
		/// already Ready. Example: requiredCharge 50 and param 20 add 10. The state is set to
		/// Charging before Charge is called.
		/// </summary>
		public void InitCharge(ICompanion companion)
		{
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = buffDic.getBuffById(id);
				
				int charge = 0;
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.INIT_SKILL_CHARGE:
					{
						charge = buff.param_1;
						if (charge > 0 && companion.state != CompanionState.Ready)
						{
							float addCharge = companion.requiredCharge * charge / (100.0f);
							companion.state = CompanionState.Charging;
							companion.Charge(addCharge);
						}
						break;
					}
					case BuffTypeID.INIT_SKILL_CHARGE_AND_SPEED_UP:
					{
						charge = buff.param_1;
						if (charge > 0 && companion.state != CompanionState.Ready)
						{
							float addCharge = companion.requiredCharge * charge / (100.0f);
							companion.state = CompanionState.Charging;
							companion.Charge(addCharge);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns only the extra charge, not chargeNum plus the extra. Example: chargeNum 4 with a
		/// 25 buff returns 1.0. Two qualifying buffs add their shares.
		/// </summary>
		public float AddCharge(float chargeNum)
		{
			float addTotalCharge = 0f;
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = buffDic.getBuffById(id);
				int charge = 0;
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.ADD_SKILL_CHARGE:
					case BuffTypeID.INIT_SKILL_CHARGE_AND_SPEED_UP:
					{
						charge = buff.param_1;
						if (charge > 0)
						{
							addTotalCharge = addTotalCharge + chargeNum * charge / (100.0f);
						}
						break;
					}
				}
			}
			return addTotalCharge;
		}

		/// <summary>
		/// Only BOSS_DAMAGE_AT_START is acted on here; the board and boss arguments are not passed
		/// on.
		/// </summary>
		public void UpdateBossAtStart(IBoard board, IBoss boss, IObjectives objectives)
		{
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID [i];
				IBuff buff = buffDic.getBuffById (id);
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.BOSS_DAMAGE_AT_START:
					{
						BossDamageAtStart (objectives, buff);
						break;
					}
				}
			}
		}

		/// <summary>
		/// ADD_BOSS_HURT adds param_1 percent of the damage as a float plus one BossHit. Example:
		/// damage 30 and param 20 add 6.0.
		/// </summary>
		public void UpdateBoss (IObjectives objectives, int damage)
		{
			for (int i = 0; i < passiveSkillID.Count; i++)
			{
				int id = passiveSkillID [i];
				IBuff buff = buffDic.getBuffById (id);
				BuffTypeID buffType = (BuffTypeID)buff.buff_type;
				switch (buffType)
				{
					case BuffTypeID.ADD_BOSS_HURT:
					{
						AddBossHurt (objectives, damage, buff);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs only when both a boss pivot entity and a current boss exist. It queues a stunned
		/// hit event delayed by the pivot and stores param_2 under "STUNNED_NUM" on that event.
		/// </summary>
		private void BossStunnedAtStart(IBoard board, IBoss boss, IBuff buff)
		{
			Entity bossPivot = board.FindFirstItemWithComponent (LayerId.Items, CId.BossPivot);
			if (bossPivot != null && boss.currentBoss != null)
			{
				ItemEvents.Event damage = AddItemEventDamage (boss, boss.currentBoss, bossPivot, 0, 0);
				boss.isStunned = true;
				damage.options ["STUNNED_NUM"] = buff.param_2;
			}
		}

		/// <summary>
		/// Marks the boss stunned and builds a HitpointsChanged event that carries the given
		/// hitpoint values and a stunned flag, with its base delay taken from delayItem. The event
		/// is added to the ItemEvents component obtained through EnsureComponent and returned so
		/// the caller can add options.
		/// </summary>
		private ItemEvents.Event AddItemEventDamage(IBoss boss, Entity item, Entity delayItem,int hitpoints, int hitpointsStart )
		{
			boss.isStunned = true;
			
			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event eventItem = new ItemEvents.Event();
			eventItem.id = ItemEventId.HitpointsChanged;
			var ev = eventItem;
			ev.options["hitpointsStart"] = hitpointsStart;
			ev.options["hitpoints"] = hitpoints;
			ev.options["stunned"] = true;
			ev.AddBaseDelay(delayItem);
			
			events.events.Add(ev);
			return ev;
		}

		/// <summary>
		/// Returns early when the level has no boss name or the game config has no such boss.
		/// Example: 1000 hitpoints and param_2 15 add 150 Boss damage and one BossHit, but only if
		/// Boss is among the winning-condition types.
		/// </summary>
		private void BossDamageAtStart(IObjectives objectives, IBuff buff)
		{
			ILevel level = levelList.level;
			if (string.IsNullOrEmpty(level.bossName))
			{
				return;
			}
			BossData boss = gameConfig.GetBoss(level.bossName);
			if (boss == null)
			{
				return;
			}

			List<ItemTypeId> itemTypeIds = new List<ItemTypeId>(level.typeWinningConditions.Keys);
			foreach(ItemTypeId itemTypeId in itemTypeIds)
			{
				if (itemTypeId == ItemTypeId.Boss)
				{
					int bossHitpoints = boss.hitpoints;
					int bossDamage = bossHitpoints * buff.param_2 / BASE;
					objectives.AddType(ItemTypeId.Boss, bossDamage);
					objectives.AddType(ItemTypeId.BossHit, 1);
				}	
			}

		}
		private void AddBossHurt(IObjectives objectives, int damage, IBuff buff)
		{
			float bossHurt = damage;
			objectives.AddTypeFloat(ItemTypeId.Boss, buff.param_1 * bossHurt / 100.0f);
			objectives.AddType(ItemTypeId.BossHit, 1);
		}

	}
}
