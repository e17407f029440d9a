/*
 * Applies the fighting avatar's passive skills during a round. InitPassiveSkills fills a list of
 * buff ids from the avatar's owned skill items and its mini character. Every public hook then
 * walks that list, casts each buff's buff_type to BuffTypeID and sends matching buffs to private
 * helpers that spawn bombs, raise score, charge the companion, freeze a move or affect the boss.
 * Flags set by UpdateItemComponent, UpdateCompanionFlag and UpdateBombFlag stay set until
 * ResetAtCombo, UpdateFirstCombo or UpdateCombo clear them. The bomb score bonus therefore applies
 * only if UpdateItemComponent has set hasScoreBomb before UpdateNormalScore or UpdateLayerScore
 * runs. In general param_1 selects the matching color or item type, param_2 is a chance or
 * percentage, and param_3 names the item to spawn.
 */
using System;
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class PassiveSkillDataPerRound_Game : IPassiveSkillDataPerRound_Game
    {
        /// <summary>
        /// Percent divisor for score gains and the exclusive upper bound of every chance roll: with
        /// ints, Random.Range(1, BASE) returns 1 to 99, so a param_2 of 30 succeeds on 30 of 99
        /// values and a param_2 of 99 or more always succeeds.
        /// </summary>
        private const int BASE = 100;
        /// <summary>
        /// Filled by the Strange injector; dispatched whenever a skill creates a new item at a
        /// board index.
        /// </summary>
        [Inject]
        public InitItemSignal initItem { get; set; }
        
        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IBuffDic buffDic { get; set; }

        [Inject]
        public IAvatarItemDic avatarItemDic { get; set; }

        [Inject]
        public IMiniCharDic miniDic { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IEntityCache repo { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public ICharacterInfoList characterInfoList { get; set; }

        [Inject]
        public IScore score { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        private int totalFreezeNum;
        /// <summary>
        /// Pending frozen move, held at 0 or 1: every freeze roll requires it to be 0 before
        /// incrementing it, and FreezeMove consumes it.
        /// </summary>
        private int freezeMoveNum;

        // for add bomb/score one time in a combo
        private bool hasScoreColor;
        private bool hasScoreBlock;
        private bool hasScoreBomb;

        // for add charge
        private bool hasChargeBlock;
        private bool hasChargeColor;

        // for add score more
        private bool isCompanionSkill;
        /// <summary>
        /// When set together with isCompanionSkill, it lets that flag survive one extra
        /// ResetAtCombo.
        /// </summary>
        private bool isCompanionSkillSp;

        /// <summary>
        /// True only from UpdateFirstCombo until the next UpdateCombo; it gates the remove-4 stun
        /// roll.
        /// </summary>
        private bool isFirstCombo;
        /// <summary>
        /// Set by UpdateBombFlag and cleared by each UpdateFirstCombo or UpdateCombo; it gates the
        /// bomb stun-count roll.
        /// </summary>
        private bool isBombHit;

        /// <summary>
        /// Buff ids used by every hook, in insertion order. Entries are not deduplicated, so an id
        /// added twice is applied twice, and the order decides which buff sees another buff's
        /// effect first.
        /// </summary>
        private List<int> avatarPassiveSkill = new List<int>();

        /***********************************************/
        public PassiveSkillDataPerRound_Game()
        {
        }

        /// <summary>
        /// Clears the once-per-combo score and charge flags. The companion flag is cleared in two
        /// stages: with both flags set, the first call clears only isCompanionSkillSp and the
        /// second clears isCompanionSkill, so the companion bonus spans one extra reset.
        /// </summary>
        public void ResetAtCombo()
        {
            hasScoreBomb = false;
            hasScoreBlock = false;
            hasScoreColor = false;

            hasChargeBlock = false;
            hasChargeColor = false;

            if (isCompanionSkillSp)
            {
                isCompanionSkillSp = false;
            }
            else
            {
                isCompanionSkill = false;
            }
        }

        /// <summary>
        /// Rebuilds the skill list from scratch; hooks called before this see an empty list and do
        /// nothing.
        /// </summary>
        public void InitPassiveSkills()
        {
            avatarPassiveSkill.Clear();
            // get gotted avatar item skill
            List<int> avatarItems = user.avatarData.GetItemIDOfAvatar(user.avatarData.currentFightAvatarID);

            if (avatarItems != null)
            {
                List<IAvatarItem> items = avatarItemDic.GetAvatarGotItems(avatarItems);

                for (int i = 0; i < items.Count; i++)
                {
                    IAvatarItem item = items[i];

                    // Each SKILL item contributes all three of its skill ids, so one item yields
                    // three list entries.
                    if (item.skill_type == (int)ItemPosition.SKILL)
                    {
                        avatarPassiveSkill.Add(item.skill_id);
                        avatarPassiveSkill.Add(item.skill_id_2);
                        avatarPassiveSkill.Add(item.skill_id_3);
                    }
                }
            }

            // get gotted mini char skill
            ICharacterInfo current = characterInfoList.GetCharacterByID(user.avatarData.currentFightAvatarID);
            // The mini character's single skill is added only if the player owns that mini.
            bool hasMini = user.miniLevelData.isMapMiniGot(current.miniChar);

            if (hasMini)
            {
                IMiniChar mini = miniDic.getMiniCharByID(current.miniChar);

                if (mini.skill_type == (int)ItemPosition.SKILL)
                {
                    // NOTE: mini doesn't have skill with 2 levels (as skill item of avatar)
                    avatarPassiveSkill.Add(mini.skill_id);
                }
            }
        }

        /// <summary>
        /// Consumes a pending frozen move by decrementing moves on the round and roundStats passed
        /// in, which are parameters and not the injected properties of the same names. With
        /// freezeMoveNum at 1, moves goes from 15 to 14 and the pending count returns to 0; at 0
        /// nothing changes.
        /// </summary>
        public void FreezeMove(IRound round, IRoundStats roundStats)
        {
            if (freezeMoveNum > 0)
            {
                freezeMoveNum = 0;
                round.moves--;
                roundStats.moves--;
            }
        }

        /// <summary>
        /// Rolls each FREEZE_MOVE_BY_COMPANION_SKILL buff in the list; the first success sets the
        /// pending freeze, and later successes in the same pass add nothing.
        /// </summary>
        public void FreezeMoveByCompanion()
        {
            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID buffType = (BuffTypeID) buff.buff_type;

                if (buffType != BuffTypeID.FREEZE_MOVE_BY_COMPANION_SKILL)
                {
                    continue;
                }

                FreezeMoveByCompanion(buff);
            }
        }

        /// <summary>
        /// First-combo hook: it marks isFirstCombo for the remove-4 stun roll, clears isBombHit,
        /// and applies REMOVE4_BOMB, COLOR_RANDOM_BOMB and COLOR_BOMB against the combo's centre
        /// cell.
        /// </summary>
        public void UpdateFirstCombo(Combo combo)
        {
            isFirstCombo = true;
            isBombHit = false;

            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID buffType = (BuffTypeID) buff.buff_type;

                switch (buffType)
                {
                    case BuffTypeID.REMOVE4_BOMB:
                        AddBombByCombo(combo, buff);
                        break;

                    case BuffTypeID.COLOR_RANDOM_BOMB:
                        AddRandomBombByColor(combo, buff);
                        break;

                    case BuffTypeID.COLOR_BOMB:
                        AddBombByColor(combo, buff);
                        break;
                }
            }
        }

        /// <summary>
        /// Counterpart of UpdateFirstCombo for later combos: isFirstCombo is cleared, COMBO_BOMB
        /// takes the place of REMOVE4_BOMB, and FREEZE_MOVE_BY_COMBO is also rolled.
        /// </summary>
        public void UpdateCombo(Combo combo)
        {
            isFirstCombo = false;
            isBombHit = false;

            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID buffType = (BuffTypeID) buff.buff_type;

                switch (buffType)
                {
                    case BuffTypeID.COMBO_BOMB:
                        AddBombByCombo(combo, buff);
                        break;

                    case BuffTypeID.COLOR_RANDOM_BOMB:
                        AddRandomBombByColor(combo, buff);
                        break;

                    case BuffTypeID.FREEZE_MOVE_BY_COMBO:
                        FreezeMoveByCombo(buff);
                        break;

                    case BuffTypeID.COLOR_BOMB:
                        AddBombByColor(combo, buff);
                        break;
                }
            }
        }

        /// <summary>
        /// Rolls 1 to 99 against param_2; a success counts only while no freeze is pending, so the
        /// count never exceeds 1.
        /// </summary>
        private void FreezeMoveByCombo(IBuff buff)
        {
            int per = UnityEngine.Random.Range(1, BASE);

            if (per <= buff.param_2 && freezeMoveNum == 0)
            {
                freezeMoveNum++;
            }
        }

        /// <summary>
        /// Same roll and cap as FreezeMoveByCombo, reached through the public FreezeMoveByCompanion
        /// loop.
        /// </summary>
        private void FreezeMoveByCompanion(IBuff buff)
        {
            int per = UnityEngine.Random.Range(1, BASE);

            if (per <= buff.param_2 && freezeMoveNum == 0)
            {
                freezeMoveNum++;
            }
        }

        /// <summary>
        /// Same roll and cap, run once from InitGame for FREEZE_MOVE_AT_START.
        /// </summary>
        private void FreezeMoveAtStart(IBuff buff)
        {
            int per = UnityEngine.Random.Range(1, BASE);

            if (per <= buff.param_2 && freezeMoveNum == 0)
            {
                freezeMoveNum++;
            }
        }

        /// <summary>
        /// Rolls only when the item's color id equals param_1; items without ItemColor are ignored.
        /// </summary>
        private void FreezeMoveByColor(Entity item, IBuff buff)
        {
            var color = item.GetComponent<ItemColor>(CId.ItemColor);

            if (color == null)
            {
                return;
            }

            int colorId = (int) color.id;

            if (buff.param_1 == colorId)
            {
                int per = UnityEngine.Random.Range(1, BASE);

                if (per <= buff.param_2 && freezeMoveNum == 0)
                {
                    freezeMoveNum++;
                }
            }
        }

        /// <summary>
        /// Same roll, keyed on the item's type id matching param_1; a null item or one without
        /// ItemType is ignored.
        /// </summary>
        private void FreezeMoveByBlock(Entity item, IBuff buff)
        {
            if (item != null && item.HasComponent(CId.ItemType))
            {
                var itemType = item.GetComponent<ItemType>(CId.ItemType);
                int type = (int) itemType.id;

                if (type == buff.param_1)
                {
                    int per = UnityEngine.Random.Range(1, BASE);

                    if (per <= buff.param_2 && freezeMoveNum == 0)
                    {
                        freezeMoveNum++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the item's unbuffed ScoringValue to the victory view's baseScore first, then lets
        /// each score buff raise score.amount in place. Buffs compound in list order: with amount
        /// 50, a 20 buff adds 50*20/100 = 10 (amount 60), and a second 20 buff then adds 60*20/100
        /// = 12 (amount 72).
        /// </summary>
        public void UpdateNormalScore(Entity item)
        {
            uiState.victoryView.baseScore += GetBaseNormalScore(item);

            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID skillName = (BuffTypeID)buff.buff_type;

                switch (skillName)
                {
                    case BuffTypeID.BOMB_ADD_SCORE:
                        AddNormalScoreByBomb(item, buff);
                        break;

                    case BuffTypeID.BLOCK_ADD_SCORE:
                        AddNormalScoreByBlock(item, buff);
                        break;

                    case BuffTypeID.COLOR_ADD_SCORE:
                        AddNormalScoreByColor(item, buff);
                        break;

                    case BuffTypeID.COMPANION_ADD_SCORE:
                        AddNormalScoreByCompanion(item, buff);
                        break;

                    case BuffTypeID.ADD_ALL_NORMAL_SCORE:
                        AddNormalScoreByAll(item, buff);
                        break;
                }
            }
          
            // While a companion flag is active, the full amount after all buffs, not only the
            // bonuses, is credited to score.amountBySkill.
            if (isCompanionSkill || item.HasComponent(CId.Companion_Skill_Add))
            {
                ScoringValue score = item.GetComponent<ScoringValue>(CId.ScoringValue);
                this.score.amountBySkill += score.amount;
            }
        }

        /// <summary>
        /// Layer items are scaled through Score_Scale instead of gaining points; see AddLayerScore.
        /// The same bomb, block, color and companion buffs apply, but ADD_ALL_NORMAL_SCORE does
        /// not.
        /// </summary>
        public void UpdateLayerScore(Entity item)
        {
            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID skillName = (BuffTypeID)buff.buff_type;

                switch (skillName)
                {
                    case BuffTypeID.BOMB_ADD_SCORE:
                        AddLayerScoreByBomb(item, buff);
                        break;

                    case BuffTypeID.BLOCK_ADD_SCORE:
                        AddLayerScoreByBlock(item, buff);
                        break;

                    case BuffTypeID.COLOR_ADD_SCORE:
                        AddLayerScoreByColor(item, buff);
                        break;

                    case BuffTypeID.COMPANION_ADD_SCORE:
                        AddLayerScoreByCompanion(item, buff);
                        break;
                }
            }

            if (isCompanionSkill || item.HasComponent(CId.Companion_Skill_Add))
            {
                // Marks the item itself, not the field cell that holds the percentage markers, by
                // setting isSkill on its Score_More BuffArg.
                BuffArg bArg = item.EnsureComponent<BuffArg>(CId.Score_More);
                bArg.isSkill = true;
            }
        }

        /// <summary>
        /// Applies item-level buffs to one item. It sets the once-per-combo flags that the bomb
        /// score bonus reads, charges the companion, spawns bombs and rolls freezes.
        /// </summary>
        public void UpdateItemComponent(Entity item, List<int> affectedIndices)
        {
            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID skillName = (BuffTypeID)buff.buff_type;

                switch (skillName)
                {
                    // These three buff types are matched here but have no effect.
                    case BuffTypeID.FREE_BOOST:
                        break;

                    case BuffTypeID.BOSS_STUNNED_AT_START:
                        break;

                    case BuffTypeID.BOSS_DAMAGE_AT_START:
                        break;

                    case BuffTypeID.BOMB_ADD_SCORE:
                        UpdateBombScoreFlag(item, buff);
                        break;

                    case BuffTypeID.BLOCK_ADD_SCORE:
                        UpdateBlockScoreFlag(item, buff);
                        break;

                    case BuffTypeID.COLOR_ADD_SCORE:
                        UpdateColorScoreFlag(item, buff);
                        break;

                    // BOMB_CHARGE and BLOCK_CHARGE share AddCompanionChargeByBlock and its
                    // hasChargeBlock flag, so within one combo only the first matching charge of
                    // either kind is paid.
                    case BuffTypeID.BOMB_CHARGE:
                        AddCompanionChargeByBlock(item, buff);
                        break;

                    case BuffTypeID.BLOCK_BOMB:
                        AddBombByBlock(item, buff);
                        break;

                    case BuffTypeID.FREEZE_MOVE_BY_BLOCK:
                        FreezeMoveByBlock(item, buff);
                        break;

                    case BuffTypeID.COLOR_CHARGE:
                        AddCompanionChargeByColor(item, buff);
                        break;

                    case BuffTypeID.BLOCK_CHARGE:
                        AddCompanionChargeByBlock(item, buff);
                        break;

                    case BuffTypeID.BLOCK_RANDOM_BOMB:
                        AddRandomBombByBlock(item, buff);
                        break;

                    case BuffTypeID.FREEZE_MOVE_BY_COLOR:
                        FreezeMoveByColor(item, buff);
                        break;
                }
            }
        }

        /// <summary>
        /// Start-of-game hook: it places a MINI_INIT_BOMB item and rolls FREEZE_MOVE_AT_START.
        /// </summary>
        public void InitGame()
        {
            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID skillName = (BuffTypeID)buff.buff_type;

                switch (skillName)
                {
                    case BuffTypeID.MINI_INIT_BOMB:
                        InitRandomBomb(buff);
                        break;

                    case BuffTypeID.FREEZE_MOVE_AT_START:
                        FreezeMoveAtStart(buff);
                        break;
                }
            }
        }

        /// <summary>
        /// Makes up to six attempts to place param_3 on a random fightable item whose cell and
        /// neighbours hold no bomb-type item. Each attempt looks only at the first entry the board
        /// returns, and a missing position or blank param_3 ends that attempt without spawning. If
        /// all six attempts fail, nothing is placed.
        /// </summary>
        private void InitRandomBomb(IBuff buff)
        {
            bool flag = true;
            int count = 6;

            while (flag)
            {
                var itemsWithFightableType = board.FindRandomItemWithComponent(LayerId.Items, (int) ItemProperty.Fightable);
                if (itemsWithFightableType.Count > 0)
                {
                    // The break at the end of this body limits each attempt to the first
                    // candidate.
                    foreach (int item in itemsWithFightableType.Keys)
                    {
                        Entity rangedItem = itemsWithFightableType[item];
                        BoardPosition pos = rangedItem.GetComponent<BoardPosition>(CId.BoardPosition);
                        if (pos == null)
                        {
                            break;
                        }

                        int index = pos.index;

                        if (string.IsNullOrEmpty(buff.param_3.Trim()))
                        {
                            break;
                        }

                        IList<int> neibors = board.GetNeighborIndices(index);
                        // The candidate's own index is added so that a bomb already on that cell
                        // also blocks the spawn.
                        neibors.Add(index);

                        if (!HasBomb(neibors))
                        {
                            initItem.Dispatch(rangedItem, buff.param_3, index, new InitItemOptionsVO {initFromLevelData = false});
                            flag = false;
                        }

                        break;
                    }
                }

                // The counter also falls on the successful pass, but flag is already false then,
                // so the loop ends either way.
                count--;

                if (count <= 0)
                {
                    flag = false;
                }
            }
        }

        /// <summary>
        /// True if any listed index on the Items layer holds one of the bomb-like item types; empty
        /// cells, items without ItemType and a null list count as no bomb.
        /// </summary>
        private bool HasBomb(IList<int> neibors)
        {
            for (int j = 0; neibors != null && j < neibors.Count; j++)
            {
                int index = neibors[j];
                var item = board.GetItemAt(LayerId.Items, index);

                if (item == null)
                {
                    continue;
                }

                var itemType = item.GetComponent<ItemType>(CId.ItemType);

                if (itemType == null)
                {
                    continue;
                }

                ItemTypeId type = itemType.id;

                if (type == ItemTypeId.Bullet
                    || type == ItemTypeId.Bomb
                    || type == ItemTypeId.BulletStar
                    || type == ItemTypeId.BulletBomb
                    || type == ItemTypeId.RainBullet
                    || type == ItemTypeId.DoubleBomb
                    || type == ItemTypeId.RainBomb
                    || type == ItemTypeId.Rainbow)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// BLOCK_BOMB: when the item's type equals param_1 and param_3 is not blank, a roll against
        /// param_2 spawns param_3 at the item's index. Items lacking a type or a position are
        /// skipped.
        /// </summary>
        private void AddBombByBlock(Entity item, IBuff buff)
        {
            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            var pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

            if (pos == null)
            {
                return;
            }

            int type = (int)itemType.id;

            if (type == buff.param_1)
            {
                if (string.IsNullOrEmpty(buff.param_3.Trim()))
                {
                    return;
                }

                int per = UnityEngine.Random.Range(1, BASE);

                if (per <= buff.param_2)
                {
                    // Looks the entity up again by index on the Items layer before dispatching.
                    var i = board.GetItemAt(LayerId.Items, pos.index);
                    initItem.Dispatch(i, buff.param_3, pos.index, new InitItemOptionsVO {initFromLevelData = false});
                }
            }
        }

        /// <summary>
        /// COLOR_BOMB works on the item at the combo's centre, and only a centre index above 0 is
        /// considered, so a combo centred on index 0 spawns nothing. Here the roll comes before the
        /// param_3 check, the reverse of AddBombByBlock.
        /// </summary>
        private void AddBombByColor(Combo combo, IBuff buff)
        {
            if (combo.center > 0)
            {
                var item = board.GetItemAt(LayerId.Items, combo.center);
                var color = item.GetComponent<ItemColor>(CId.ItemColor);

                if (color == null)
                {
                    return;
                }

                var pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

                if (pos == null)
                {
                    return;
                }

                int colorId = (int)color.id;

                if (buff.param_1 == colorId)
                {
                    int per = UnityEngine.Random.Range(1, BASE);

                    if (per <= buff.param_2)
                    {
                        if (string.IsNullOrEmpty(buff.param_3.Trim()))
                        {
                            return;
                        }

                        initItem.Dispatch(item, buff.param_3, pos.index, new InitItemOptionsVO {initFromLevelData = false});
                    }
                }
            }
        }

        /// <summary>
        /// Like AddBombByColor, but the spawned type comes from GetRandomBomb and param_3 is not
        /// read. combo.center serves as the index, so no BoardPosition is needed.
        /// </summary>
        private void AddRandomBombByColor(Combo combo, IBuff buff)
        {
            if (combo.center > 0)
            {
                var item = board.GetItemAt(LayerId.Items, combo.center);
                var color = item.GetComponent<ItemColor>(CId.ItemColor);

                if (color == null)
                {
                    return;
                }

                int colorId = (int)color.id;

                if (buff.param_1 == colorId)
                {
                    int per = UnityEngine.Random.Range(1, BASE);

                    if (per <= buff.param_2)
                    {
                        string type = GetRandomBomb();
                        var i = board.GetItemAt(LayerId.Items, combo.center);
                        initItem.Dispatch(i, type, combo.center, new InitItemOptionsVO {initFromLevelData = false});
                    }
                }
            }
        }

        /// <summary>
        /// Block-type counterpart of AddRandomBombByColor, keyed on the item type matching param_1.
        /// </summary>
        private void AddRandomBombByBlock(Entity item, IBuff buff)
        {
            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            var pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

            if (pos == null)
            {
                return;
            }

            int type = (int) itemType.id;

            if (type == buff.param_1)
            {
                int per = UnityEngine.Random.Range(1, BASE);

                if (per <= buff.param_2)
                {
                    string t = GetRandomBomb();
                    var i = board.GetItemAt(LayerId.Items, pos.index);
                    initItem.Dispatch(i, t, pos.index, new InitItemOptionsVO {initFromLevelData = false});
                }
            }
        }

        /// <summary>
        /// Picks one of the three codes with equal chance: Random.Range(0, 3) returns 0, 1 or 2.
        /// </summary>
        private string GetRandomBomb()
        {
            string[] bomb = new string[]
            {
                "s", "b", "r"
            };

            int index = UnityEngine.Random.Range(0, bomb.Length);

            return bomb[index];
        }

        /// <summary>
        /// REMOVE4_BOMB and COMBO_BOMB: there is no color or type check, only the centre index, the
        /// param_2 roll and a non-blank param_3.
        /// </summary>
        private void AddBombByCombo(Combo combo, IBuff buff)
        {
            if (combo.center > 0)
            {
                var item = board.GetItemAt(LayerId.Items, combo.center);
                int per = UnityEngine.Random.Range(1, BASE);

                if (per <= buff.param_2)
                {
                    if (string.IsNullOrEmpty(buff.param_3.Trim()))
                    {
                        return;
                    }

                    initItem.Dispatch(item, buff.param_3, combo.center, new InitItemOptionsVO {initFromLevelData = false});
                }
            }
        }

        /// <summary>
        /// Sets hasScoreBomb once any item in the combo has type param_1 and param_2 is positive.
        /// It stays true until ResetAtCombo, so every later item in the combo is eligible for the
        /// bomb score bonus whatever its own type.
        /// </summary>
        private void UpdateBombScoreFlag(Entity item, IBuff buff)
        {
            if (hasScoreBomb)
            {
                return;
            }

            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            int type = (int)itemType.id;

            if (type == buff.param_1 && buff.param_2 > 0)
            {
                hasScoreBomb = true;
            }
        }

        /// <summary>
        /// Applies the bomb bonus to any item while hasScoreBomb is set.
        /// </summary>
        private void AddNormalScoreByBomb(Entity item, IBuff buff)
        {
            if (!hasScoreBomb)
            {
                return;
            }

            AddNormalScore(item, buff);
        }

        private void AddLayerScoreByBomb(Entity item, IBuff buff)
        {
            if (!hasScoreBomb)
            {
                return;
            }

            AddLayerScore(item, buff);
        }

        /// <summary>
        /// Color counterpart of UpdateBombScoreFlag, setting hasScoreColor.
        /// </summary>
        private void UpdateColorScoreFlag(Entity item, IBuff buff)
        {
            if (hasScoreColor)
            {
                return;
            }

            var color = item.GetComponent<ItemColor>(CId.ItemColor);

            if (color == null)
            {
                return;
            }

            int colorId = (int) color.id;

            if (buff.param_1 == colorId && buff.param_2 > 0)
            {
                hasScoreColor = true;
            }
        }

        /// <summary>
        /// The bonus applies when a companion flag is active for the combo or when the item itself
        /// carries Companion_Skill_Add.
        /// </summary>
        private void AddNormalScoreByCompanion(Entity item, IBuff buff)
        {
            if (isCompanionSkill)
            {
                AddNormalScore(item, buff);
            }
            else if (item.HasComponent(CId.Companion_Skill_Add))
            {
                AddNormalScore(item, buff);
            }
        }

        private void AddNormalScoreByColor(Entity item, IBuff buff)
        {
            var color = item.GetComponent<ItemColor>(CId.ItemColor);

            if (color == null)
            {
                return;
            }

            int colorId = (int) color.id;

            if (buff.param_1 == colorId)
            {
                AddNormalScore(item, buff);
            }
        }

        /// <summary>
        /// ADD_ALL_NORMAL_SCORE applies to every colored item, whatever its color.
        /// </summary>
        private void AddNormalScoreByAll(Entity item, IBuff buff)
        {
            var color = item.GetComponent<ItemColor>(CId.ItemColor);

            if (color == null) // only for color
            {
                return;
            }

            AddNormalScore(item, buff);
        }

        private void AddLayerScoreByCompanion(Entity item, IBuff buff)
        {
            if (isCompanionSkill)
            {
                AddLayerScore(item, buff);
            }
            else if (item.HasComponent(CId.Companion_Skill_Add))
            {
                AddLayerScore(item, buff);
            }
        }

        private void AddLayerScoreByColor(Entity item, IBuff buff)
        {
            var color = item.GetComponent<ItemColor>(CId.ItemColor);

            if (color == null)
            {
                return;
            }

            int colorId = (int)color.id;

            if (buff.param_1 == colorId)
            {
                AddLayerScore(item, buff);
            }
        }

        /// <summary>
        /// Sets hasScoreBlock as UpdateBombScoreFlag sets its flag; AddNormalScoreByBlock and
        /// AddLayerScoreByBlock check the item's own type rather than this flag.
        /// </summary>
        private void UpdateBlockScoreFlag(Entity item, IBuff buff)
        {
            if (hasScoreBlock)
            {
                return;
            }

            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            int type = (int)itemType.id;

            if (type == buff.param_1 && buff.param_2 > 0)
            {
                hasScoreBlock = true;
            }
        }

        private void AddNormalScoreByBlock(Entity item, IBuff buff)
        {
            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            int type = (int)itemType.id;

            if (type == buff.param_1)
            {
                AddNormalScore(item, buff);
            }
        }

        private void AddLayerScoreByBlock(Entity item, IBuff buff)
        {
            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            int type = (int)itemType.id;

            if (type == buff.param_1)
            {
                AddLayerScore(item, buff);
            }
        }

        /// <summary>
        /// Unbuffed score for the baseScore total; an item without ScoringValue counts as 0.
        /// </summary>
        private int GetBaseNormalScore(Entity item)
        {
            var score = item.GetComponent<ScoringValue>(CId.ScoringValue);

            if (score == null)
            {
                return 0;
            }

            return score.amount;
        }

        /// <summary>
        /// Raises score.amount by param_2 percent using integer division, which drops fractions:
        /// amount 7 with param_2 20 gives 140/100 = 1. The same gain is added to the victory view's
        /// happinessScore.
        /// </summary>
        private void AddNormalScore(Entity item, IBuff buff)
        {
            var score = item.GetComponent<ScoringValue>(CId.ScoringValue);

            if (score == null)
            {
                return;
            }

            if (buff.param_2 > 0)
            {
                int scoreVal = score.amount * buff.param_2 / BASE;
                uiState.victoryView.happinessScore += scoreVal;
                score.amount += scoreVal;

                BoardPosition pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

                if (pos != null)
                {
                    // The percentage is summed on the Fields-layer entity at the same index, so
                    // two 20 buffs on one cell leave its buff at 40.
                    Entity field = board.GetItemAt(LayerId.Fields, pos.index);
                    BuffArg buffArg = field.EnsureComponent<BuffArg>(CId.Score_More);
                    buffArg.buff += buff.param_2;
                }
            }
        }

        /// <summary>
        /// Layer items are scaled rather than added to. A Score_Scale below 1 is replaced by 1 +
        /// param_2/100, and one of 1 or more is multiplied by it: with param_2 20, a scale of 0.5
        /// becomes 1.2 and a scale of 1.2 becomes 1.44. Items with LayerScoring but no Score_Scale
        /// get nothing, field marker included.
        /// </summary>
        private void AddLayerScore(Entity item, IBuff buff)
        {
            var score = item.GetComponent(CId.LayerScoring);

            if (score == null)
            {
                return;
            }

            if (buff.param_2 > 0)
            {
                Score_Scale scaleComp = item.GetComponent<Score_Scale>(CId.Score_Scale);

                if (scaleComp != null)
                {
                    float scale = 1 + buff.param_2 / 100f;

                    if (scaleComp.scale < 1)
                    {
                        scaleComp.scale = scale;
                    }
                    else
                    {
                        scaleComp.scale *= scale;
                    }

                    BoardPosition pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

                    if (pos != null)
                    {
                        Entity field = board.GetItemAt(LayerId.Fields, pos.index);
                        BuffArg buffArg = field.EnsureComponent<BuffArg>(CId.Score_More);
                        buffArg.buff += buff.param_2;
                    }
                }
            }
        }

        /// <summary>
        /// Charges the companion by param_2 at most once per combo, on the first item whose color
        /// equals param_1.
        /// </summary>
        private void AddCompanionChargeByColor(Entity item, IBuff buff)
        {
            if (hasChargeColor)
            {
                return;
            }

            var color = item.GetComponent<ItemColor>(CId.ItemColor);

            if (color == null)
            {
                return;
            }

            int colorId = (int)color.id;

            if (buff.param_1 == colorId)
            {
                companion.Charge(buff.param_2);
                hasChargeColor = true;
            }
        }

        /// <summary>
        /// Returns only the extra charge, not chargeNum itself: the sum of chargeNum * param_2 /
        /// 100 over ADD_SKILL_CHARGE buffs with a positive param_2. For chargeNum 40 with buffs of
        /// 25 and 10 the result is 10 + 4 = 14; with no such buff it is 0.
        /// </summary>
        public float AddCharge(float chargeNum)
        {
            float charge = 0;

            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                int scale = 0;
                BuffTypeID skillName = (BuffTypeID) buff.buff_type;

                if (skillName != BuffTypeID.ADD_SKILL_CHARGE)
                {
                    continue;
                }

                scale = buff.param_2;

                if (scale > 0)
                {
                    charge += chargeNum * scale / 100f;
                }
            }

            return charge;
        }

        /// <summary>
        /// Block-type counterpart of AddCompanionChargeByColor, using hasChargeBlock.
        /// </summary>
        private void AddCompanionChargeByBlock(Entity item, IBuff buff)
        {
            if (hasChargeBlock)
            {
                return;
            }

            var itemType = item.GetComponent<ItemType>(CId.ItemType);

            if (itemType == null)
            {
                return;
            }

            int type = (int)itemType.id;

            if (type == buff.param_1)
            {
                companion.Charge(buff.param_2);
                hasChargeBlock = true;
            }
        }

        /// <summary>
        /// Boss hook for one event. Buffs act in list order on the same event, so a stun written by
        /// BOSS_REMOVE4_STUNNED_MORE is seen by a stun-based charge or damage buff only if that
        /// buff comes later in avatarPassiveSkill.
        /// </summary>
        public void UpdateBoss(IBoss boss, ItemEvents.Event itemEvent, IObjectives objectives, int damage)
        {
            for (int j = 0; j < avatarPassiveSkill.Count; j++)
            {
                int skillId = avatarPassiveSkill[j];
                IBuff buff = buffDic.getBuffById(skillId);
                BuffTypeID skillName = (BuffTypeID)buff.buff_type;

                switch (skillName)
                {
                    case BuffTypeID.BOSS_DEFEAT_ADD_SCORE:
                        AddScoreByDefeatBoss(boss, itemEvent, buff);
                        break;

                    case BuffTypeID.BOSS_HIT_CHARGE:
                        AddCompanionChargeByHitBoss(boss, itemEvent, buff);
                        break;

                    case BuffTypeID.BOSS_STUNNED_CHARGE:
                        AddCompanionChargeByStunnedBoss(boss, itemEvent, buff);
                        break;

                    case BuffTypeID.BOSS_STUNNED_DAMAGE:
                        AddBossDamageByStunnedBoss(itemEvent, objectives, damage, buff);
                        break;

                    case BuffTypeID.BOSS_REMOVE4_STUNNED_MORE:
                        AddBossStunnedMoreByRemove4(boss, itemEvent, buff);
                        break;

                    case BuffTypeID.BOSS_BOMB_STUNNED_MORE:
                        AddBossStunnedMoreByBomb(boss, itemEvent, buff);
                        break;
                }
            }
        }

        /// <summary>
        /// On the first combo only, a param_2 roll stuns the boss and writes the new state into the
        /// event's "stunned" option, which IsStunningEvent reads.
        /// </summary>
        private void AddBossStunnedMoreByRemove4(IBoss boss, ItemEvents.Event bossEvent, IBuff buff)
        {
            if (!isFirstCombo)
            {
                return;
            }

            int per = UnityEngine.Random.Range(1, BASE);

            if (per <= buff.param_2)
            {
                boss.isStunned = true;
                bossEvent.options["stunned"] = boss.isStunned;
            }
        }

        /// <summary>
        /// Sets isBombHit, which lasts until the next UpdateFirstCombo or UpdateCombo.
        /// </summary>
        public void UpdateBombFlag()
        {
            isBombHit = true;
        }

        /// <summary>
        /// Needs a bomb hit in the current combo and a boss that is already stunned; a success sets
        /// the event's STUNNED_NUM option to 1.
        /// </summary>
        private void AddBossStunnedMoreByBomb(IBoss boss, ItemEvents.Event bossEvent, IBuff buff)
        {
            if (!isBombHit)
            {
                return;
            }

            if (boss.isStunned)
            {
                int per = UnityEngine.Random.Range(1, BASE);

                if (per <= buff.param_2)
                {
                    bossEvent.options["STUNNED_NUM"] = 1;
                }
            }
        }

        /// <summary>
        /// On a killing event, raises every entity that has both ScoringValue and ToBeScored by
        /// param_2 percent (integer division: 80 with 25 gives 100) and adds param_2 to the field
        /// marker at its index.
        /// </summary>
        private void AddScoreByDefeatBoss(IBoss boss, ItemEvents.Event itemEvent, IBuff buff)
        {
            bool isKill = IsKillingEvent(itemEvent);

            if (isKill)
            {
                int[] typeIds = new int[]
                {
                    CId.ScoringValue, CId.ToBeScored
                };

                var entities = repo.GetCollection(typeIds);

                foreach (Entity e in entities.GetEntities())
                {
                    ScoringValue score = e.GetComponent<ScoringValue>(CId.ScoringValue);

                    if (score != null)
                    {
                        score.amount += score.amount * buff.param_2 / BASE;
                        BoardPosition pos = e.GetComponent<BoardPosition>(CId.BoardPosition);

                        if (pos != null)
                        {
                            Entity field = board.GetItemAt(LayerId.Fields, pos.index);
                            BuffArg buffArg = field.EnsureComponent<BuffArg>(CId.Score_More);
                            buffArg.buff += buff.param_2;
                        }
                    }
                }
            }
        }

        private void AddCompanionChargeByHitBoss(IBoss boss, ItemEvents.Event itemEvent, IBuff buff)
        {
            // Charges on every boss event passed in, without looking at the event.
            companion.Charge(buff.param_2);
        }

        private void AddCompanionChargeByStunnedBoss(IBoss boss, ItemEvents.Event itemEvent, IBuff buff)
        {
            bool isStunning = IsStunningEvent(itemEvent);

            if (isStunning)
            {
                companion.Charge(buff.param_2);
            }
        }

        /// <summary>
        /// On a stunning event, adds param_2 percent of damage to the Boss objective as a float and
        /// counts one BossHit: damage 30 with param_2 50 adds 15.0.
        /// </summary>
        private void AddBossDamageByStunnedBoss(ItemEvents.Event itemEvent, IObjectives objectives, int damage, IBuff buff)
        {
            bool isStunning = IsStunningEvent(itemEvent);

            if (isStunning)
            {
                float dmg = damage;

                objectives.AddTypeFloat(ItemTypeId.Boss, buff.param_2 * dmg / 100f);
                objectives.AddType(ItemTypeId.BossHit, 1);
            }
        }

        private bool IsStunningEvent(ItemEvents.Event itemEvent)
        {
            return ((bool)itemEvent.options["stunned"]);
        }

        private bool IsKillingEvent(ItemEvents.Event itemEvent)
        {
            // A kill means the boss had hit points above 0 when the event started and has none
            // left: a start of 5 and an end of 0 is a kill, while a start of 0 is not.
            return (int)itemEvent.options["hitpointsStart"] > 0 && !((int)itemEvent.options["hitpoints"] > 0);
        }

        /// <summary>
        /// Turns on the companion bonus that the score hooks read, until ResetAtCombo clears it.
        /// </summary>
        public void UpdateCompanionFlag()
        {
            isCompanionSkill = true;
        }

        /// <summary>
        /// Makes the companion flag outlive one extra ResetAtCombo.
        /// </summary>
        public void UpdateCompanionFlagSp()
        {
            isCompanionSkillSp = true;
        }
    }
}
