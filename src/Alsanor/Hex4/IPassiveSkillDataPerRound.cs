/*
 * Passive skill state for a round: the skill ids, a bonus item with gold and first-lucky flags,
 * and board, round, companion, objectives, boss and signal references set by its owner. Its
 * methods take a score, map an old score value to a new one, return a charge for an added amount
 * and update the boss at start and on damage; Clear empties it.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPassiveSkillDataPerRound
	{
		List<int> passiveSkillID { get; }
		Custem_Level_Item bonusItem { get; set; }
		bool isGoldBonus { get; set; }
		bool firstLuckyBonus { get; set; }
		IBoard _board { get; set; }
		InitItemSignal _initItemSignal { get; set; }
		UpdateGameUISignal _updateGameUi { get; set; }
		PrepareMoveSignal _prepareMove { get; set; }
		IRound _round { get; set; }
		ICompanion _companion { get; set; }
		IObjectives _objective { get; set; }
		IBoss _boss { get; set; }
		void Clear();
		void AddScore(IScore score);
		int GetRTScore(int oldValue);
		float AddCharge(float chargeNum);
		void UpdateBossAtStart(IBoard board, IBoss boss, IObjectives objectives);
		void UpdateBoss(IObjectives objectives, int damage);
	}
}
